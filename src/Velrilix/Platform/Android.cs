namespace Velrilix.Platform
{
	/// <summary>
	/// Questions only the Android system can answer.
	/// </summary>
	public static class Android
	{
		/// <summary>
		/// Whether the app with this package name is installed on the device. Outside Android there
		/// are no Android packages, so the answer here is always no.
		/// </summary>
		public static bool isAppPackageInstalled(string packageName)
		{
			return false;
		}
	}
}

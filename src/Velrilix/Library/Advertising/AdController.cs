namespace Velrilix.Library.Advertising
{
	public static class AdController
	{
		/// <summary>
		/// Whether an ad placement has an ad to show.
		/// </summary>
		public enum AdStockState
		{
			Undefined,
			Disabled,
			Waiting,
			Ready,
			NoFill,
			NotAvailable
		}
	}
}

/*
 * Holds version constants for the Play Games plugin. VersionKey aliases VersionKeyJarResolverDLL,
 * the highest of the keys listed.
 */
namespace GooglePlayGames
{
	public class PluginVersion
	{
		public const string VersionKeyCPP = "00911";
		public const string VersionKeyU5 = "00915";
		public const string VersionKey27Patch = "00927a";
		public const string VersionKeyJarResolver = "00928";
		public const string VersionKeyNativeCRM = "00930";
		public const string VersionKeyJNIStats = "00934";
		public const string VersionKeyJarResolverDLL = "00935";
		public const int VersionInt =  2357;
		public const string VersionString = "0.9.35";
		public const string VersionKey =  VersionKeyJarResolverDLL;

		/// <summary>
		/// Being const, these values are copied into calling assemblies at compile time, so
		/// changing them requires rebuilding any assembly that reads them.
		/// </summary>
		public const int MinGmsCoreVersionCode = 8487000;
		public const string PlayServicesVersionConstraint = "9+";
	}
}

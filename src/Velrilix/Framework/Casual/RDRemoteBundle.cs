using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// One asset bundle the game may download; the reference is the bundle name.
	/// </summary>
	[Group("Assets")]
	public class RDRemoteBundle : BaseEntityDocument
	{
		public int bundleVersion;
		[Description("Downloaded for every player at start")]
		public bool isGlobal;
		[Description("Downloaded ahead of need")]
		public bool isRecommended;
		[Description("Also shipped in StreamingAssets")]
		public bool isShippedWithBuild;
	}
}

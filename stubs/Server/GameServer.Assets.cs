// Stands in for the game's server: the asset bundles (the environment's assetRemoteURL) that the
// reference data lists in M25_RemoteBundles. Art is not written, so a bundle is blank placeholder content.
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private void AddAssetRoutes()
		{
			// AssetBundleData.GetRemoteDownloadURL: {assetRemoteURL}{bundleVersion}/android/{name}.
			On("GET", "assets/{version}/android/{name}", call =>
			{
				foreach (JToken bundle in Depot("M25_RemoteBundles"))
				{
					if ((string)bundle["reference"] == call.Route["name"] && ((int?)bundle["bundleVersion"] ?? 0).ToString() == call.Route["version"])
					{
						return new Reply(new JObject { ["bundle"] = call.Route["name"] });
					}
				}
				return Reply.Error(404, "no such bundle: " + call.Route["version"] + "/" + call.Route["name"]);
			});
		}
	}
}

/*
 * Holds a casual game's environment settings as serialized fields, grouped by inspector headers
 * into service addresses, asset locations and switches.
 */
using UnityEngine;
using Velrilix.Core;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// The service URLs and switches of a casual game's environment.
	/// </summary>
	public class CasualEnvironment : VelrilixEnvironment
	{
		[Header("Services")]
		public string authServiceURL;
		public string networkStatusURL;
		public string aidURL;
		public string jingotURL;
		public string inventoryServiceURL;
		public string userAnalyticsURL;
		public string scoreboardURL;
		public string clubsURL;

		[Header("Assets")]
		public string assetRemoteURL;
		public string assetLocalPath;
		public bool LoadBundlesLocally;

		[Header("Switches")]
		public bool EnableLocalNotifications;
		public bool DebugUseLocalRefData;
		public bool DebugOverrideNumberOfCalls;
		/// <summary>
		/// The logging threshold defaults to LogType.Log unless it is set in the inspector.
		/// </summary>
		public LogType logLevel = LogType.Log;
	}
}

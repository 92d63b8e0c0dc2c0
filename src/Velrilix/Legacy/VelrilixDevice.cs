using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Legacy
{
	/// <summary>
	/// What the device tells the server and analytics about itself.
	/// </summary>
	public class VelrilixDevice
	{
		public Dictionary<string, object> Attributes = new Dictionary<string, object>();

		public static string UserAgentString
		{
			get { return "BingoPop/" + VelrilixSettings.BuildVersion + " (" + SystemInfo.operatingSystem + "; " + SystemInfo.deviceModel + ")"; }
		}

		public VelrilixDevice()
		{
			Attributes["build_platform"] = VelrilixSettings.BuildPlatformAmazon ? "amazon" : "android";
			Attributes["device_model"] = SystemInfo.deviceModel;
			Attributes["device_id"] = SystemInfo.deviceUniqueIdentifier;
			Attributes["os"] = SystemInfo.operatingSystem;
			Attributes["app_version"] = VelrilixSettings.BuildVersion;
		}

		/// <summary>
		/// The usys_device_info parameter of the login request.
		/// </summary>
		public Dictionary<string, object> UsysDeviceInfoParam()
		{
			return Attributes;
		}
	}
}

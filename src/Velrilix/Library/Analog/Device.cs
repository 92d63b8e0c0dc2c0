using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Velrilix.Library.Analog
{
	/// <summary>
	/// What analytics reports about the device: its advertising/vendor identifiers (none are
	/// readable here, so the list is empty), a user agent and the native locale.
	/// </summary>
	public class Device
	{
		public class NativeInfo
		{
			public string LocaleIdentifier;
		}

		public Dictionary<string, string> Identifiers = new Dictionary<string, string>();
		public NativeInfo Native = new NativeInfo { LocaleIdentifier = CultureInfo.CurrentCulture.Name.Replace('-', '_') };
		public string UserAgent = string.Format("Velrilix/{0} ({1}; {2})", Application.version, SystemInfo.operatingSystem, SystemInfo.deviceModel);
	}
}

/*
 * Describes what a native platform layer reports about the device, its locale and time zone, all
 * as strings, plus a string-keyed map of identifiers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Velrilix.Core
{
	public interface INative
	{
		string Platform { get; }
		string SystemName { get; }
		string SystemVersion { get; }
		string DeviceMachineType { get; }
		string JailBroken { get; }
		string LocaleIdentifier { get; }
		string LocaleTimeZone { get; }
		string LocaleTimeGMTOffsetString { get; }
		string Manufacturer { get; }

		Dictionary<string, string> Identifiers { get; }
	}
}

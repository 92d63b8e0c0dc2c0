/*
 * Platform names that Json.NET writes as member text, such as android, through
 * StringEnumConverter.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

namespace Velrilix.Library.Analog.Events.Base
{
	[JsonConverter( typeof( StringEnumConverter ) )]
	public enum PlatformName
	{
		android,
		iphone,
		ipad,
		amazon,
		facebook
	}
}

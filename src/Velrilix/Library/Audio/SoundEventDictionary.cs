using System;
using System.Collections.Generic;

namespace Velrilix.Library.Audio
{
	/// <summary>
	/// Sound events of a bank by event name.
	/// </summary>
	[Serializable]
	public class SoundEventDictionary : Dictionary<string, VelrilixSoundEvent>
	{
	}
}

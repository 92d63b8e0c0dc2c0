using System;
using System.Collections.Generic;

namespace Velrilix.Library.Audio
{
	/// <summary>
	/// A named sound event and its sounds; it plays its first sound (subclasses pick otherwise).
	/// </summary>
	[Serializable]
	public class VelrilixSoundEvent
	{
		public string soundEventName;
		public List<VelrilixSound> sounds = new List<VelrilixSound>();

		public VelrilixSoundEvent()
		{
		}

		public VelrilixSoundEvent(string aSoundEventName)
		{
			soundEventName = aSoundEventName;
		}

		public VelrilixSoundEvent(VelrilixSoundEvent other)
		{
			soundEventName = other.soundEventName;
			sounds = new List<VelrilixSound>(other.sounds);
		}

		public virtual string Description
		{
			get { return "Play Sound Event"; }
		}

		public virtual VelrilixSound currentSound
		{
			get { return (sounds == null || sounds.Count == 0) ? null : sounds[0]; }
		}
	}
}

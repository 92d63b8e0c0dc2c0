/*
 * Two sound events that pick their current sound from the inherited list, one at random and one by
 * cycling through it in order.
 */
using System;
using UnityEngine;
namespace Velrilix.Library.Audio {
	[Serializable]
	public class VelrilixRandomSoundEvent : VelrilixSoundEvent {
		public VelrilixRandomSoundEvent() {}
		public VelrilixRandomSoundEvent (string aSoundEventName) : base (aSoundEventName) {}
		public VelrilixRandomSoundEvent (VelrilixSoundEvent other) : base (other) {}
		public override string Description {
			get {
				return "Play Random Sound Event";
			}
		}
		public override VelrilixSound currentSound {
			get {
				// Integer Random.Range excludes its maximum, so the index runs from 0 to Count -
				// 1.
				return sounds[UnityEngine.Random.Range(0, sounds.Count)];
			}
		}
	}

	[Serializable]
	public class VelrilixSequentialSoundEvent : VelrilixSoundEvent {
		private int m_nIndex;
		public VelrilixSequentialSoundEvent() {}
		public VelrilixSequentialSoundEvent (string aSoundEventName) : base (aSoundEventName) {
			m_nIndex = 0;
		}
		public VelrilixSequentialSoundEvent (VelrilixSoundEvent other) : base (other) {
			m_nIndex = 0;
		}
		public override string Description {
			get {
				return "Play Sequential Sound Event";
			}
		}
		public override VelrilixSound currentSound {
			get {
				if (sounds == null || sounds.Count == 0) {
					return null;
				}
				// The index advances before the read, so with three sounds successive calls return
				// index 1, then 2, then 0.
				++m_nIndex;
				m_nIndex %= sounds.Count;
				return sounds[m_nIndex];
			}
		}
	}
}

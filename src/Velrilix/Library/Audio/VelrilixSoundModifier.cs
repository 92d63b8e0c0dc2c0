using System;
using UnityEngine;

namespace Velrilix.Library.Audio
{
	/// <summary>
	/// Varies a played sound: pitch and volume are picked at random within their ranges.
	/// </summary>
	[Serializable]
	public class VelrilixSoundModifier
	{
		public float minPitch = 1f;
		public float maxPitch = 1f;
		public float minVolume = 1f;
		public float maxVolume = 1f;

		public void Apply(AudioSource source)
		{
			source.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
			source.volume *= UnityEngine.Random.Range(minVolume, maxVolume);
		}
	}
}

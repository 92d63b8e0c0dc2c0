/*
 * Chooses whether sounds play plainly, in sequence or at random.
 */
using System;

namespace Velrilix.Library.Audio
{
	public enum VelrilixSoundPlaybackType
	{
		Basic,
		Sequential,
		Random
	}
}

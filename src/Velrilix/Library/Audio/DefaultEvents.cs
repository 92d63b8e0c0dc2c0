/*
 * Show is 1 and Hide is 2, so the default value 0 names no member.
 */
using UnityEngine;

namespace Velrilix.Library.Audio
{
	public enum DefaultEvents
	{
		Show = 1,
		Hide = 2,
	}
}

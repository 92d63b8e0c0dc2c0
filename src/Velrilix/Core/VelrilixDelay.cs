using UnityEngine;

namespace Velrilix.Core
{
	/// <summary>
	/// A wait for coroutines: Run() is true until the duration has passed, in game time or, when
	/// scaled time is off, in real time.
	/// </summary>
	public class VelrilixDelay
	{
		private float m_endTime;
		private bool m_bScaledTime;

		public VelrilixDelay(float duration, bool scaledTime = true)
		{
			m_bScaledTime = scaledTime;
			m_endTime = Now() + duration;
		}

		public bool Run()
		{
			return Now() < m_endTime;
		}

		private float Now()
		{
			return m_bScaledTime ? Time.time : Time.realtimeSinceStartup;
		}
	}
}

/*
 * Treats a list of animations as one animation that runs them in order, with its own delay counter
 * and the index of the current member. It calls its own OnStart when its delay ends and OnComplete
 * once the index passes the last member. Its Duration is the sum of every member's delay and
 * duration.
 */
using System;
using System.Collections.Generic;

namespace Velrilix.Library.Animation
{
	/// <summary>
	/// Runs its animations one after another; each calls its own callbacks, and the chain's
	/// OnComplete runs after the last one.
	/// </summary>
	public class VelrilixAnimChain : VelrilixAnimBase
	{
		private List<VelrilixAnimBase> m_animations = new List<VelrilixAnimBase>();
		private int m_current;
		private float m_delayElapsed;
		private bool m_started;

		public VelrilixAnimChain(float normalizedDelay = 0f, float delay = 0f) : base(0f, delay, normalizedDelay)
		{
		}

		public void Append(params VelrilixAnimBase[] animations)
		{
			m_animations.AddRange(animations);
		}

		public override float Duration
		{
			get
			{
				float total = 0f;
				foreach (VelrilixAnimBase anim in m_animations)
				{
					total += anim.TotalDelay + anim.Duration;
				}
				return total;
			}
		}

		public override bool Update(float deltaTime)
		{
			if (IsComplete())
			{
				return true;
			}
			if (IsPaused)
			{
				return false;
			}

			if (m_delayElapsed < TotalDelay)
			{
				m_delayElapsed += deltaTime;
				if (m_delayElapsed < TotalDelay)
				{
					return false;
				}
				deltaTime = m_delayElapsed - TotalDelay;
			}

			if (!m_started)
			{
				m_started = true;
				StartAnimation();
			}

			// When a member finishes this frame, the next member is updated with 0, which starts
			// its delay count in the same frame; time left over from the finished member is not
			// carried over. A member with no delay and zero duration completes on that 0 call, so
			// several such members can finish in one frame.
			while (m_current < m_animations.Count && m_animations[m_current].Update(deltaTime))
			{
				m_current++;
				deltaTime = 0f;
			}

			// An empty chain finishes on its first update after its delay.
			if (m_current >= m_animations.Count)
			{
				Finish();
			}
			return IsComplete();
		}

		public override void SkipAnimation()
		{
			if (IsComplete())
			{
				return;
			}
			if (!m_started)
			{
				m_started = true;
				StartAnimation();
			}
			for (; m_current < m_animations.Count; m_current++)
			{
				m_animations[m_current].SkipAnimation();
			}
			Finish();
		}

		public override bool HasTarget()
		{
			// Only the current member's target is checked. Once all members are done, the chain
			// always reports a target.
			return m_current >= m_animations.Count || m_animations[m_current].HasTarget();
		}

		protected override void Begin()
		{
		}

		protected override void Apply(float t)
		{
		}
	}
}

using System;
using UnityEngine;

namespace Velrilix.Library.Animation
{
	/// <summary>
	/// One animation run by VelrilixAnim: it waits out its delay, calls OnStart, then moves its
	/// normalized time from 0 to 1 over the duration with the frames, applies the eased value,
	/// and calls OnComplete once it reaches the end (a looping animation starts over instead).
	/// </summary>
	public abstract class VelrilixAnimBase
	{
		public Action OnComplete;
		public Action OnStart;

		protected float m_duration;
		protected float m_delay;
		protected float m_normalizedDelay;
		protected VelrilixAnimEaseType m_easeType = VelrilixAnimEaseType.Linear;

		private float m_delayElapsed;
		private float m_elapsed;
		private bool m_started;
		private bool m_complete;
		private bool m_loop;
		private bool m_paused;

		protected VelrilixAnimBase(float duration, float delay, float normalizedDelay = 0f)
		{
			m_duration = duration;
			m_delay = delay;
			m_normalizedDelay = normalizedDelay;
		}

		/// <summary>
		/// Delay in seconds plus the normalized delay as a fraction of the duration.
		/// </summary>
		public float TotalDelay
		{
			get { return m_delay + m_normalizedDelay * Duration; }
		}

		public virtual float Duration
		{
			get { return m_duration; }
		}

		public bool IsPaused
		{
			get { return m_paused; }
		}

		public void SetOnComplete(Action onComplete)
		{
			OnComplete = onComplete;
		}

		public void SetInterpolationMode(VelrilixAnimEaseType easeType)
		{
			m_easeType = easeType;
		}

		public void Loop(bool loop)
		{
			m_loop = loop;
		}

		public void Pause()
		{
			m_paused = true;
		}

		public void Resume()
		{
			m_paused = false;
		}

		public bool IsComplete()
		{
			return m_complete;
		}

		/// <summary>
		/// Advances by deltaTime seconds; returns true once the animation is complete.
		/// </summary>
		public virtual bool Update(float deltaTime)
		{
			if (m_complete)
			{
				return true;
			}
			if (m_paused)
			{
				return false;
			}

			float time = deltaTime;
			if (m_delayElapsed < TotalDelay)
			{
				m_delayElapsed += time;
				if (m_delayElapsed < TotalDelay)
				{
					return false;
				}
				time = m_delayElapsed - TotalDelay;
			}

			if (!m_started)
			{
				StartAnimation();
			}

			m_elapsed += time;
			float t = (m_duration <= 0f) ? 1f : Mathf.Clamp01(m_elapsed / m_duration);
			Apply(VelrilixAnimEase.Evaluate(m_easeType, t));

			if (t >= 1f)
			{
				if (m_loop)
				{
					m_elapsed = 0f;
					return false;
				}
				Finish();
			}
			return m_complete;
		}

		/// <summary>
		/// Jumps to the end value at once and calls the completion callback.
		/// </summary>
		public virtual void SkipAnimation()
		{
			if (m_complete)
			{
				return;
			}
			if (!m_started)
			{
				StartAnimation();
			}
			if (HasTarget())
			{
				Apply(VelrilixAnimEase.Evaluate(m_easeType, 1f));
			}
			Finish();
		}

		/// <summary>
		/// False once the object the animation drives has been destroyed.
		/// </summary>
		public virtual bool HasTarget()
		{
			return true;
		}

		protected void StartAnimation()
		{
			m_started = true;
			if (OnStart != null)
			{
				OnStart();
			}
			Begin();
		}

		protected void Finish()
		{
			m_complete = true;
			if (OnComplete != null)
			{
				OnComplete();
			}
		}

		/// <summary>
		/// Takes the start values that were not given (the target's values when the animation starts).
		/// </summary>
		protected abstract void Begin();

		/// <summary>
		/// Sets the target to the value at eased time t (0 = start, 1 = end).
		/// </summary>
		protected abstract void Apply(float t);
	}
}

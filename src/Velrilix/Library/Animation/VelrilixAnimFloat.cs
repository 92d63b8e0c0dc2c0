using System;
using UnityEngine;

namespace Velrilix.Library.Animation
{
	/// <summary>
	/// Hands each frame's value between "from" and "to" to a callback.
	/// </summary>
	public class VelrilixAnimFloat : VelrilixAnimBase
	{
		private float m_from;
		private float m_to;
		private Action<float> m_onUpdate;

		public VelrilixAnimFloat(float from, float to, float duration, Action<float> onUpdate, float delay) : base(duration, delay)
		{
			m_from = from;
			m_to = to;
			m_onUpdate = onUpdate;
		}

		protected override void Begin()
		{
		}

		protected override void Apply(float t)
		{
			m_onUpdate(Mathf.LerpUnclamped(m_from, m_to, t));
		}
	}
}

/*
 * Abstract base for a prize wheel view. Setup stores the start callback and audio, and the start
 * button invokes that callback.
 */
using System;
using Velrilix.Framework.Casual.View;
using Velrilix.Library.Audio;
using System.Collections.Generic;
using Velrilix.Framework.Casual.BonusRound.Logic;

namespace Velrilix.Framework.Casual.BonusRound.View
{
	public abstract class PrizeWheelView : CasualView
	{
		private Action m_onSignalStart;
		protected VelrilixSoundController m_audio;
	
		/// <summary>
		/// The round count, multiplier and prize list go unused here, for subclasses to lay out the
		/// wheel.
		/// </summary>
		public virtual void Setup(int totalRounds, float fBonusMultiplier, List<WeightedValue> prizeValues, Action onSignalStart, VelrilixSoundController audio)
		{
			m_onSignalStart = onSignalStart;
			m_audio = audio;
		}

		public virtual void OnStartButtonPressed()
		{
			if(m_onSignalStart != null)
			{
				m_onSignalStart();
			}
		}

		/// <summary>
		/// Unlike the fifty-fifty view, no win flag is passed.
		/// </summary>
		public abstract void OnRoundEnded(float fvalue, string sItemRef, bool bLastRound);
	}
}

/*
 * Abstract base for a fifty-fifty bonus view. Setup keeps the start callback and sound controller,
 * and a start press forwards to that callback.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Velrilix.Framework.Casual.BonusRound.Logic;
using Velrilix.Library.Audio;
using Velrilix.Core;
using Velrilix.Framework.Casual.View;

namespace Velrilix.Framework.Casual.BonusRound.View
{
	public abstract class FiftyFiftyView : CasualView
	{
		private Action m_signalStart;
		protected VelrilixSoundController m_audio;
	
		/// <summary>
		/// Only the callback and audio are kept here; the bet, multipliers and prize list are left
		/// for overriding views.
		/// </summary>
		public virtual void Setup(float betPerCard, float fBonusMultiplier, float fCoinMulitplier, List<WeightedValue> prizeValues, Action onSignalStart, VelrilixSoundController audio)
		{
			m_signalStart = onSignalStart;
			m_audio = audio;
		}

		public virtual void OnStartButtonPressed()
		{
			// Before Setup runs the callback is null, so a press does nothing.
			if(m_signalStart != null)
			{
				m_signalStart();
			}
		}

		/// <summary>
		/// Subclasses show each round's outcome; bLastRound marks the final one.
		/// </summary>
		public abstract void OnRoundEnded(bool win, float fvalue, string sItemRef, bool bLastRound);
		public abstract void Reset();
	}
}

/*
 * Spinner configuration with a reward group, a linear respin cost and spin motion values.
 * GetDecelRate gives the deceleration needed to stop on a target.
 */
using Velrilix.Library.ReferenceData;
using UnityEngine;

namespace Bingo.ReferenceData 
{
    public class RDSpinner : BaseEntityDocument 
    {
		[EntityReference("RewardGroups", true)] 
		public string rewardGroupName;
        public int respinCost = 10;
        public int respinCostProgression;
        public int maxRespinCostTier;
        public string respinCurrency = "tokens";
        public string helpAlertURL;
        
        public float activeSpinSpeed = 100.0f;
        public float activeSpinDuration = 2.0f;
        public float idleSpinSpeed = 10.0f;

        public RDSpinner(string _refName)
        {
            reference = _refName;
        }

        /// <summary>
        /// Cost is respinCost plus respinCostProgression per spin, with the spin number capped at
        /// maxRespinCostTier. The cap defaults to 0, so unless the data raises it, every positive
        /// spin costs respinCost. With cost 10, progression 5 and a cap of 3, spin 2 costs 20.
        /// </summary>
        public int GetSpinCost(int spinNumber)
        {
            if (spinNumber > maxRespinCostTier)
            {
                spinNumber = maxRespinCostTier;
            }

            return respinCost + (respinCostProgression * spinNumber);
        }

        /// <summary>
        /// Uses the same v²/(2d) formula as RDBasicSpinner, pushing the distance forward by spinner
        /// lengths until it is positive or two lengths have been added.
        /// </summary>
        public float GetDecelRate(float currentPosition, float targetPosition, float currentSpeed, float spinnerSize)
        {
            float deltaPos = targetPosition - currentPosition;
            deltaPos += spinnerSize;
            if (deltaPos <= 0.0f)
            {
                deltaPos += spinnerSize;
            }

            float decelRate = -((float)(Mathf.Pow(currentSpeed, 2.0f)) / (deltaPos * 2.0f));
            return Mathf.Abs(decelRate);
        }
    }
}

/*
 * Configuration for a reward spinner: spin cost tiers, spin motion values and time-boxed reward
 * lists. GetActiveRewards picks the rewards in force at a given time and falls back to default
 * time slots when none apply. GetSpinCost and GetDecelRate serve the spin itself.
 */
using System;
using System.Collections.Generic;

using Velrilix.Library.ReferenceData;
using UnityEngine;

namespace Bingo.ReferenceData 
{
    public class RDBasicSpinner : BaseEntityDocument 
    {

        /// <summary>
        /// A window of rewards. A slot flagged isDefault is used whatever its timestamps, but only
        /// when no timed slot is active.
        /// </summary>
        public class SpinnerRewardTimeSlot
        {
            public SpinnerRewardTimeSlot()
            {
                rewardsList = new List<SpinnerReward>();
            }

            public DateTime startTimestamp;
            public DateTime endTimestamp;
            public List<SpinnerReward> rewardsList;
            public bool isDefault;
            
            
            /// <summary>
            /// Both ends of the window are inclusive. DateTime comparison uses ticks and ignores
            /// DateTimeKind, so slot times and currentTime must share one time basis.
            /// </summary>
            public bool IsActive(DateTime currentTime)
            {
                if (!IsValid())
                {
                    return false;
                }
                
                return ((startTimestamp <= currentTime) &&
                        (currentTime <= endTimestamp));
                
            }

            /// <summary>
            /// A slot needs a strictly positive time span and at least one reward, so equal start
            /// and end times make it invalid.
            /// </summary>
            public bool IsValid()
            {
                if (startTimestamp >= endTimestamp || rewardsList.Count <= 0)
                {
                    return false;
                }

                return true;
            }
            
        }

        public class SpinnerReward
        {
            public string ItemName;
            public int Quantity;
            public float Weight;
        }

        [EntityReference("RewardGroups", true)]
        public string rewardGroupName = "basic_spinner_V2";
        public int respinCost = 10;
        public int maxRespinCostTier = 3;
        public string respinCurrency = "tokens";
        public List<SpinnerRewardTimeSlot> rewardTimeslots;
        
        public Vector2 spinDirection = Vector2.right;
        public float activeSpinSpeed = 100.0f;
        public float activeSpinDuration = 2.0f;
        public float idleSpinSpeed = 50.0f;

        public RDBasicSpinner(string _refName)
        {
            reference = _refName;
            rewardTimeslots = new List<SpinnerRewardTimeSlot>();
        }

        /// <summary>
        /// Cost grows linearly with the spin number up to maxRespinCostTier. With respinCost 10 and
        /// a cap of 3, spin 2 costs 20 and spin 5 costs 30.
        /// </summary>
        public int GetSpinCost(int spinNumber)
        {
            if (spinNumber > maxRespinCostTier)
            {
                spinNumber = maxRespinCostTier;
            }

            return respinCost * spinNumber;
        }

        /// <summary>
        /// Returns the constant deceleration v²/(2d) that stops the spinner at the target. d is the
        /// forward distance plus one spinner length, with a second length added if it is still not
        /// positive. Example: current 3, target 1, size 10 and speed 100 give d 8 and a rate of
        /// 625.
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

        public List<SpinnerReward> GetActiveRewards(DateTime utcNow)
        {
            var activeRewards = new List<SpinnerReward>();
            var defaultRewards = new List<SpinnerReward>();
            
            foreach (var timeslot in rewardTimeslots)
            {
                if (timeslot.isDefault)
                {
                    foreach (var reward in timeslot.rewardsList)
                        defaultRewards.Add(reward);
                }
                else
                {
                    if (timeslot.IsActive(utcNow))
                    {
                        foreach (var reward in timeslot.rewardsList)
                        {
                            activeRewards.Add(reward);
                        }    
                    }                    
                }
            }

            // Rewards from every active timed slot are concatenated. The default slots' rewards
            // are returned only when that list is empty.
            return activeRewards.Count > 0 ? activeRewards : defaultRewards;
        }
    }
}

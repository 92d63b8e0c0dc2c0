/*
 * Reference data for a jackpot on one stage: payout multipliers, the mega bingos and cards
 * required, a time limit, an event window and the interval range for bot wins.
 */
using System;
using Velrilix.Library.ReferenceData;
using UnityEngine;

namespace Bingo.ReferenceData
{
	[Group("Stage")]
    public class RDJackpot : BaseEntityDocument
    {
        [EntityReference("Stages",true)]
        public string stageId;
        
        public float maxTimeUntilJackpot;
        public float payoutMultiplier;
        public int megaBingosRequired;
        public string name;
        public float basePayoutMultiplier;
        public int cardsRequired;
        public int jackpotCardsUnlocked;

        public DateTime eventStartTime;
        public DateTime eventEndTime;

        public float minBotWinInterval;
        public float maxBotWinInterval;
            
        
        public RDJackpot(string _refValue)
        {
            reference = _refValue;
        }
        
        
    }
}

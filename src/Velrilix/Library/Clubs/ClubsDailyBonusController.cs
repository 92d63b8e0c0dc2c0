/*
 * Handles a once-per-day club bonus. The next allowed claim time is kept as ticks in a metadata
 * inventory item, and a claim is allowed once the game's UTC time reaches it. ClaimClubBonus
 * grants currency through an inventory transaction and then moves the stored time to the next
 * daily reset.
 */
using System;
using Velrilix.Framework.Casual;
using UnityEngine;
using Velrilix.Core;

namespace Velrilix.Library.Clubs {

    public class ClubsDailyBonusController : VelrilixController {
        public const string ClubsDailyBonusMetadata = "clubs_daily_bonus";
		
		readonly string nextClaimTimeKey = "nextClaimTime";

        public ClubsDailyBonusController() {
        }

        private int GetResetHour() {
            // The reset hour is read in UTC but chosen by the device's local daylight saving
            // state: 15 during daylight saving, 16 otherwise.
            return TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now) ? 15 : 16;
        }
		
		public DateTime GetNextClaimTime() {
			DateTime now = CasualGame.Get().m_time.UtcNow();
			DateTime nextClaimTime = new DateTime(now.Year, now.Month, now.Day, GetResetHour(), 0, 0, DateTimeKind.Utc);
			// For example, with a reset hour of 16, at 14:00 UTC this returns today at 16:00, and
			// at 17:00 UTC it returns tomorrow at 16:00.
			if (now < nextClaimTime) {
				return nextClaimTime;
			} else {
				return nextClaimTime.AddDays(1);
			}
		}

		public DateTime GetCurrentClaimTime() {
			MetadataItem metadata = CasualGame.Get().m_inventory.GetItem<MetadataItem>(ClubsDailyBonusMetadata);
			// The stored ticks are relabelled as UTC whatever kind the trait value carried.
			return new DateTime(metadata.GetTraitDateTime(nextClaimTimeKey).Ticks, DateTimeKind.Utc);
		}

        public float GetClubLevelScale() {
            return 1.0f;
        }

		public virtual int CurrentBonusQuantity() {
			int baseBonus = 1;

			//Scale the bonus with the club level.
			return Mathf.RoundToInt((float)baseBonus * GetClubLevelScale());
		}

		public bool CanCollectBonus() {
			DateTime currentTime = CasualGame.Get().m_time.UtcNow();
			DateTime bonusTime = GetCurrentClaimTime();
			// The two locals above do not affect the result; only SecondsUntilNextCollect decides
			// it.
			return SecondsUntilNextCollect() <= 0;
		}

		public double SecondsUntilNextCollect() {
			double currentTimeSeconds = CasualGame.Get().m_time.UnixSecondsSinceEpoch();
			double bonusTimeSeconds = CasualGame.Get().m_time.UnixSecondsSinceEpoch(GetCurrentClaimTime());
			// Clamped at zero, so a claim time now or in the past reads as ready.
			return Math.Max(bonusTimeSeconds - currentTimeSeconds, 0);
		}
		
		public virtual string GetHardCurrencyReference() {
			Debug.LogError("Error missing HardCurrencyReference in ClubsDailyBonusController");
			return string.Empty;
		}

		public virtual bool ClaimClubBonus() {
			// The claim is refused while the game clock is reported as inaccurate, as well as
			// before the claim time.
			if (!CasualGame.Get().m_time.IsTimeAccurate() || !CanCollectBonus()) {
				return false;
			}
			
			int bonusQuantity = CurrentBonusQuantity();
			
			CasualGame.Get().m_inventory.Transaction(GetHardCurrencyReference(), bonusQuantity, ClubsDailyBonusMetadata, "claim_clubs_daily_bonus");
			
			MetadataItem metadata = CasualGame.Get().m_inventory.GetItem<MetadataItem>(ClubsDailyBonusMetadata);
			// Written after the transaction, as a tick string that GetCurrentClaimTime reads back.
			metadata.SetTraitValue(nextClaimTimeKey, GetNextClaimTime().Ticks.ToString());

            return true;
		}
    }
}

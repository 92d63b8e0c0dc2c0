/*
 * Reference-data form of a reward group: its grant method stored as a lowercase string, plus the
 * reward list. ConvertFromND builds it from a RewardGroup, and ConvertToRewardGroup turns it back
 * into one.
 */
using Bingo.Deprecated;
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;
using Velrilix.Framework.Casual;
using Newtonsoft.Json;

namespace Bingo.ReferenceData
{
	public class RDRewardGroup : BaseEntityDocument
	{
		public enum eRewardType
		{
			Generic       = 0,
			StageTile     = 1,
			DaubTile      = 2,
			PuzzleTile    = 3,
			GlobalBingo   = 4,
			SingleBingo   = 5,
			DoubleBingo   = 6,
			TripleBingo   = 7,
			MegaBingo     = 8,
			BingoMedal1   = 9,
			BingoMedal2   = 10,
			BingoMedal3   = 11,
			PowerupTile   = 12,
			SpecialTile   = 13,
			MapTile       = 14,
			CollectionTile= 15,
			Jackpot       = 16,
			/// <summary>
			/// Equals the number of reward types listed above it.
			/// </summary>
			totalRewards  = 17
		}
		public string rewardType;

		public List<Reward> Rewards;

		public RDRewardGroup(string _refName)
		{
			reference = _refName;
		}

		public RewardGroup ConvertToRewardGroup()
		{
			RewardGroup newRewardGroup = new RewardGroup();
			// The string is parsed ignoring case, so the lowercase value written by ConvertFromND
			// maps back; a null or unknown value makes Enum.Parse throw.
			newRewardGroup.grantMethod = (Velrilix.Framework.Casual.RDRewardGroup.GrantMethod)System.Enum.Parse(typeof(Velrilix.Framework.Casual.RDRewardGroup.GrantMethod), rewardType, true);
			newRewardGroup.Rewards = new List<Reward>();
			foreach (var r in Rewards)
			{
				newRewardGroup.AddReward(r);
			}
			return newRewardGroup;
		}

		public static RDRewardGroup ConvertFromND(RewardGroup oldRewardGroup)
		{
			RDRewardGroup newData = new RDRewardGroup(oldRewardGroup.GroupName);
			newData.rewardType = oldRewardGroup.grantMethod.ToString().ToLowerInvariant();

			newData.Rewards = new List<Reward>();
			foreach (var r in oldRewardGroup.Rewards)
			{
				// Each reward is cloned so this document holds its own Reward instances.
				newData.Rewards.Add(r.Clone());
			}

			newData.enabled = true;
			return newData;
		}
	}
}

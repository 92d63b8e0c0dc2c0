/*
 * Describes a leaderboard that can recur at a fixed interval, and works out the current window's
 * start and end plus a name tied to that start. The time methods measure seconds from
 * VelrilixTimeController.Epoch to both now and startDate. Once the first window has passed, they
 * move both bounds forward by whole intervals. GetLeaderboardName uses the shifted start, so each
 * window gets its own name unless an explicit name is set.
 */
using System;
using UnityEngine;
using System.Text;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library.VelrilixTime;
using System.Security.Cryptography;

namespace Velrilix.Framework.Casual
{
	public class LeaderboardConfig
	{
		public DateTime startDate;
		public DateTime endDate;

		public bool repeats = false;
		public TimeSpan interval;

		public RewardScaleSet rewards;

		public RDUserSegment userSegment;

		public LeaderboardRewardType rewardType;
		public LeaderboardIdentifierType identifierType;

		public string dataType = string.Empty;

		public string title = string.Empty;
		public string description = string.Empty;

		public string unrankedMessage = "Participate To Earn Prizes!";

		public LeaderboardConfig(string referenceName, DateTime start, DateTime end)
		{
			leaderboardKey = referenceName;
			startDate = start;
			endDate = end;
		}

		public LeaderboardConfig()  {

		}

		public string leaderboardKey { get; protected set; }

		public string leaderboardSource { get; protected set; }

		public string explicitName { get; protected set; }

		public void SetLeaderboardSource(string source) 
		{ 
			leaderboardSource = source;
		}

		public void OverrideLeaderboardKey(string key)
		{
			leaderboardKey = key;
		}

		public void SetExplicitLeaderboardName(string name) 
		{ 
			explicitName = name;
		}

		public string GetLeaderboardName()
		{
			if (explicitName != null)
			{
				return explicitName;
			}

			return ConstructLeaderboardName(leaderboardKey, leaderboardSource, GetCurrentStartTime());
		}

		public RDUserSegment GetUserSegment() 
		{
			return userSegment;
		}

		private string ConstructLeaderboardName(string key, string source, DateTime startTime)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(key);
			builder.Append("_");
			// ToFileTimeUtc gives 100-nanosecond ticks since 1601 UTC, so names look like
			// key_ticks-source. Underscores are stripped from the source, so "east_zone" becomes
			// "eastzone".
			builder.Append(startTime.ToFileTimeUtc());

			if (!string.IsNullOrEmpty(source))
			{
				builder.Append("-");
				builder.Append(source.Replace("_", string.Empty));
			}

			return builder.ToString();
		}

		public DateTime GetCurrentStartTime()
		{
			var currentTime = CasualGame.Get().GetCurrentTime();
			double epoch = (currentTime - VelrilixTimeController.Epoch).TotalSeconds;

			var duration = endDate - startDate;
			double durationSecs = duration.TotalSeconds;
			double epochStart = (startDate - VelrilixTimeController.Epoch).TotalSeconds;
			double epochOffset = epoch - epochStart;

			// Any time before startDate plus the window length returns the first window, including
			// times before startDate.
			if (epochOffset < durationSecs)
			{
				return startDate;
			}

			double intervalSecs = interval.TotalSeconds;
			// Example: a window from day 0 to day 2, interval 7 days, now day 15. The offset is 15
			// days and floor(15/7) = 2, so the start is day 14 and GetCurrentEndTime gives day 16.
			// On day 17 the same window comes back, so its end can already be past.
			int multiplier = Mathf.FloorToInt((float)(epochOffset / intervalSecs));

			return startDate.AddSeconds(multiplier * intervalSecs);
		}

		public DateTime GetCurrentEndTime()
		{
			var currentTime = CasualGame.Get().GetCurrentTime();
			double epoch = (currentTime - VelrilixTimeController.Epoch).TotalSeconds;

			var duration = endDate - startDate;
			double durationSecs = duration.TotalSeconds;
			double epochStart = (startDate - VelrilixTimeController.Epoch).TotalSeconds;
			double epochOffset = epoch - epochStart;

			if (epochOffset < durationSecs)
			{
				return endDate;
			}

			double intervalSecs = interval.TotalSeconds;
			int multiplier = Mathf.FloorToInt((float)(epochOffset / intervalSecs));

			return endDate.AddSeconds(multiplier * intervalSecs);
		}
	}
}

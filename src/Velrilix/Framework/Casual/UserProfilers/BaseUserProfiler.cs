/*
 * Answers the profile questions that targeting rules ask, mostly by reading the inventory at the
 * moment of each call. Purchase and login history is kept in the BPIAPRecord built by the
 * constructor, which gets the same current-time callback as the elapsed-minute getters. Session
 * values depend on RecordLoginTimestamp being called at login; until then, the session-start
 * balances fall back to the current balances. Initialize must seed the location stack before
 * GetUserLocation can report anything but its empty fallback. Stage, bonus and goal answers
 * default to empty, false or 0 so that a game can override them.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Framework.Casual.Events.Collections;
using Velrilix.Library.Inventory;
using Velrilix.Library.UserAnalytics;

namespace Velrilix.Framework.Casual.UserProfilers
{
	/// <summary>
	/// One attribute of the install's Adjust attribution (network, campaign, ...).
	/// </summary>
	public delegate string GetAdjustAttribute(string key);

	/// <summary>
	/// What targeting rules (qualifiers) know about the player: balances, level, purchases and
	/// logins (the IAP record on the inventory), where the player is (a stack of location codes),
	/// features, platform and build. Game values the framework cannot know are virtual.
	/// </summary>
	public class BaseUserProfiler : VelrilixController
	{
		protected InventoryController m_inventory;
		protected Features m_features;
		protected UserAnalyticsController m_userAnalyticsController;
		protected GetAdjustAttribute m_getAdjustAttribute;
		protected Func<DateTime> m_currentTimeCallback;
		protected Stack<int> m_locationStack = new Stack<int>();
		protected BPIAPRecord m_iapRecord;

		/// <summary>
		/// A value of -1 means no login has been recorded in this run, and the SessionStart getters
		/// then use the live balance instead.
		/// </summary>
		private int m_sessionStartHardCurrency = -1;
		private int m_sessionStartSoftCurrency = -1;

		public BaseUserProfiler(InventoryController inventory, Features features, UserAnalyticsController userAnalyticsController, GetAdjustAttribute getAdjustAttribute, Func<DateTime> currentTimeCallback)
		{
			m_inventory = inventory;
			m_features = features;
			m_userAnalyticsController = userAnalyticsController;
			m_getAdjustAttribute = getAdjustAttribute;
			m_currentTimeCallback = currentTimeCallback;
			// The record shares this clock, so its timestamps and the minute differences computed
			// here come from one time source.
			m_iapRecord = new BPIAPRecord(currentTimeCallback);
		}

		/// <summary>
		/// The location stack starts with 0 (not set) until the game reports where the player is.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			// Clearing first means a repeated Initialize leaves exactly one entry, 0, instead of
			// pushing another on top of old locations.
			m_locationStack.Clear();
			m_locationStack.Push(0);
		}

		public bool IsInitialized()
		{
			return m_bInitialized;
		}

		public int GetUserLocation()
		{
			// An empty stack answers 0, the same not-set code that Initialize pushes.
			return m_locationStack.Count > 0 ? m_locationStack.Peek() : 0;
		}

		#region Player

		public string UserID() { return m_inventory.GetUserID(); }

		public int Level() { return m_inventory.GetUserLevel(); }

		public virtual int XP() { return m_inventory.QuantityOfItem("xp"); }

		public int HardCurrency() { return m_inventory.QuantityOfItem(m_inventory.HardCurrencyName); }

		public int SoftCurrency() { return m_inventory.QuantityOfItem(m_inventory.SoftCurrencyName); }

		/// <summary>
		/// This is the same value as HardCurrency, and Coins mirrors SoftCurrency in the same way,
		/// so a qualifier may use either name.
		/// </summary>
		public int Cherries() { return HardCurrency(); }

		public int Coins() { return SoftCurrency(); }

		public bool HasItem(string reference) { return m_inventory.HasItem(reference); }

		/// <summary>
		/// Without a features controller, every feature reads as disabled.
		/// </summary>
		public bool IsFeatureEnabled(string reference) { return m_features != null && m_features.GetValue(reference); }

		public string Platform() { return CasualGame.Get().GetPlatform(); }

		public string BuildVersion() { return VelrilixSettings.BuildVersion; }

		public virtual string LastCompletedStage() { return string.Empty; }

		public virtual bool UnlockedStage(string stageRef) { return false; }

		public virtual int StageMinimumBet() { return 0; }

		public virtual int DailyBonusAmount() { return 0; }

		public virtual int DailyBonusMaximum() { return 0; }

		public virtual bool PlayedFirstGame() { return false; }

		public virtual bool CompletedGoalSet(string goalSetRef) { return false; }

		/// <summary>
		/// The highest share (percent) of its points the player has reached in an active
		/// collection event; 0 without one.
		/// </summary>
		public float MaxActiveCollectionProgress()
		{
			float progress = 0f;
			CollectionEvents collections = CasualGame.Get().m_collectionEvents;
			// Without collection events, the progress stays 0.
			if (collections == null)
			{
				return progress;
			}
			// Only collections that are active at the callback's current time are counted.
			foreach (CollectionEvent collection in collections.GetAllActiveCollections(m_currentTimeCallback()))
			{
				int required = collection.TotalPointsRequired();
				// Collections that need no points are skipped, which also avoids a division by
				// zero.
				if (required > 0)
				{
					// For example, 150 of the collection currency toward 600 required gives 100 *
					// 150 / 600 = 25. The float multiply comes first, so the fraction is kept. A
					// balance above the requirement gives more than 100.
					progress = Math.Max(progress, 100f * m_inventory.QuantityOfItem(collection.currency) / required);
				}
			}
			return progress;
		}

		#endregion

		#region Session

		/// <summary>
		/// A new session: the login is recorded and the balances it starts with are kept.
		/// </summary>
		public void RecordLoginTimestamp()
		{
			m_iapRecord.RecordLoginTimestamp();
			// The balances are captured each time this runs, so a later login replaces the
			// previous session's starting values.
			m_sessionStartHardCurrency = HardCurrency();
			m_sessionStartSoftCurrency = SoftCurrency();
		}

		/// <summary>
		/// Before any login is recorded, the start equals the current balance, so the percent
		/// getters give 100, or float.MaxValue at a zero balance.
		/// </summary>
		public virtual int SessionStartHardCurrency() { return m_sessionStartHardCurrency >= 0 ? m_sessionStartHardCurrency : HardCurrency(); }

		public virtual int SessionStartSoftCurrency() { return m_sessionStartSoftCurrency >= 0 ? m_sessionStartSoftCurrency : SoftCurrency(); }

		public virtual float PercentOfSessionStartHardCurrency() { return Percent(HardCurrency(), SessionStartHardCurrency()); }

		public virtual float PercentOfSessionStartSoftCurrency() { return Percent(SoftCurrency(), SessionStartSoftCurrency()); }

		public int SessionStartCherries() { return SessionStartHardCurrency(); }

		public int SessionStartCoins() { return SessionStartSoftCurrency(); }

		public float PercentOfSessionStartCherries() { return PercentOfSessionStartHardCurrency(); }

		public float PercentOfSessionStartCoins() { return PercentOfSessionStartSoftCurrency(); }

		private static float Percent(int current, int start)
		{
			// For example, 250 now against 1000 at the start gives 25. A start of 0 gives
			// float.MaxValue instead of dividing by zero.
			return start != 0 ? 100f * current / start : float.MaxValue;
		}

		/// <summary>
		/// Whole minutes since the previous session's login.
		/// </summary>
		public int TimeSinceLastLogin() { return (int)(m_currentTimeCallback() - m_iapRecord.LastLoginTimestamp).TotalMinutes; }

		#endregion

		#region Purchases

		/// <summary>
		/// This only forwards to the record; the totals, averages and maxima below are read back
		/// from it.
		/// </summary>
		public void RecordIAP(string saleName, string itemName, float price)
		{
			m_iapRecord.RecordIAP(saleName, itemName, price);
		}

		/// <summary>
		/// Whole minutes since the last purchase.
		/// </summary>
		public int TimeSinceLastPurchase() { return (int)(m_currentTimeCallback() - m_iapRecord.LastIAPTimestamp).TotalMinutes; }

		public float IAPTotal() { return m_iapRecord.IAPTotal; }

		public float IAPAverage() { return m_iapRecord.IAPAverage; }

		public float IAPMaximum() { return m_iapRecord.IAPMax; }

		public float LastIAPValue() { return m_iapRecord.LastIAPValue; }

		public string LastIAPName() { return m_iapRecord.LastIAPName; }

		public float TokenIAPAverage() { return m_iapRecord.TokenIAPAverage; }

		public float TokenIAPMaximum() { return m_iapRecord.TokenIAPMax; }

		public float CoinIAPAverage() { return m_iapRecord.CoinIAPAverage; }

		public float CoinIAPMaximum() { return m_iapRecord.CoinIAPMax; }

		/// <summary>
		/// The hard currency purchase figures are the record's token figures, and the soft currency
		/// figures are its coin figures.
		/// </summary>
		public float HardCurrencyIAPAverage() { return TokenIAPAverage(); }

		public float HardCurrencyIAPMaximum() { return TokenIAPMaximum(); }

		public float SoftCurrencyIAPAverage() { return CoinIAPAverage(); }

		public float SoftCurrencyIAPMaximum() { return CoinIAPMaximum(); }

		#endregion
	}
}

/*
 * Profile window showing the player's name, XP toward the next level, current dauber and a list of
 * all-time stats. Setup caches the Facebook user data and the inventory, then builds the display
 * from them. GetStats produces title and value pairs, and each pair is instantiated from a
 * template row, but only when CanShowStats passes. The dauber is refreshed again through the
 * store's callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual.Goals;
using System;

public class ProfileWindowView : WindowController
{
	public static string WindowPrefab = "Prefabs/ProfilePage/Profilepageview";

	public Text m_userName;
	public Text m_xpProgress;
	public ProfileDauber m_dauberButton;
	public GameObject m_offlineText;
	public GameObject m_noStatsText;
	public GameObject m_statTemplate;
	public GameObject m_statsPanelContainer;
	public Scrollbar m_scrollbar;
	public BDShowStore m_dauberStoreButton;

	private FacebookUserData m_facebookUserData;
	private BPInventoryController m_userInventory;
	/// <summary>
	/// Event types allowed to appear as stats; goals of any other type are skipped by GetStats.
	/// </summary>
	private List<BPScoreboardEvents.EventType> statTypes = new List<BPScoreboardEvents.EventType>() {
		BPScoreboardEvents.EventType.PlayBingoRounds,
		BPScoreboardEvents.EventType.DaubNumbers,
		BPScoreboardEvents.EventType.SingleBingos,
		BPScoreboardEvents.EventType.DoubleBingos,
		BPScoreboardEvents.EventType.TripleBingos,
		BPScoreboardEvents.EventType.MegaBingos,
		BPScoreboardEvents.EventType.BingoMedals,
		BPScoreboardEvents.EventType.UsePowerups,
		BPScoreboardEvents.EventType.CherryWinnings,
		BPScoreboardEvents.EventType.CoinWinnings
	};    

	public override void Setup()
	{
		base.Setup();
		SetBackButtonAsCloseButton();
		// SetUser must run first, because SetUserDisplay reads the cached user data and inventory.
		SetUser();
		SetUserDisplay();
	}

	private void SetUser()
	{
		m_facebookUserData = BingoPop.Get().userController.facebookUserData;
		m_userInventory = BingoPop.Get().Inventory;
	}
	
	private void SetUserDisplay()
	{
		string username;
		// A null Facebook id shows the localized guest name instead of a full name.
		if ( m_facebookUserData.id == null )
		{
			username = LM.Text( "BP#Guest" );
		}
		else
		{
			username = m_facebookUserData.fullName;
		}
		
		int xp = m_userInventory.Xp;
		int level = BingoPop.Get().levelRequirements.GetLevelForXP( xp );
		int nextLevelUpXp = BingoPop.Get().levelRequirements.GetXPForLevel( level + 1 );
		
		// Set level display
		m_userName.text = username;
		// The label pairs the current XP with whatever GetXPForLevel returns for level + 1. For
		// example, XP 1500 at level 4 reads "1500 / " followed by the level 5 value.
		m_xpProgress.text = xp + " / " + nextLevelUpXp;
		UpdateDauber();

		if (CanShowStats())
		{
			foreach (KeyValuePair<string, string> stat in GetStats()) {
				GameObject statGameObject = Instantiate(m_statTemplate);
				ProfileStatView statView = statGameObject.GetComponent<ProfileStatView>();
				statView.SetText(stat.Key, stat.Value);
				// Passing false keeps the template's local layout when the row is parented under
				// the container.
				statGameObject.transform.SetParent(m_statsPanelContainer.transform, false);
				statGameObject.SetActive(true);
			}
		}
	}

	public void UpdateDauber()
	{
		List<StoreItem> dauberStoreItems = BingoPop.Get().storeItems.GetStoreItemsByProductType(RDStoreItem.ProductType.Dauber);
		StoreItem currentOwnedDaubers = null;
		// Uses the first dauber store item that has an inventory name and whose owned item reports
		// being active. If none qualifies, null is passed and the dauber button stays in its
		// loading state.
		for (int i = 0; i < dauberStoreItems.Count; i++)
		{
			if( string.IsNullOrEmpty( dauberStoreItems[i].inventoryName ) )
			{
				continue;
			}

			DauberItem dauberItem = m_userInventory.GetItem<DauberItem>( dauberStoreItems[i].inventoryName );
			
			if ( dauberItem.IsActiveDauber() )
			{
				currentOwnedDaubers = dauberStoreItems[i];
				break;
			}
		}	

		m_dauberButton.SetDauber( currentOwnedDaubers );
	}

	public Dictionary<string, string> GetStats()
	{
		Dictionary<string, string> statDictionary = new Dictionary<string, string>();

		string mostRecentAchievement = BingoPop.Get().goalsController.GetLastAchievementCompleted();
		if (!String.IsNullOrEmpty(mostRecentAchievement))
		{
			statDictionary.Add("Most recent achievement:", mostRecentAchievement);
		}

		List<Goal> goals = BingoPop.Get().goalsController.GetActiveAllTimeGoals();
		List<BPScoreboardEvents.EventType> statsInDictionary = new List<BPScoreboardEvents.EventType>();
		foreach (Goal goal in goals)
		{
			BPScoreboardEvents.EventType goalType = (BPScoreboardEvents.EventType)goal.m_goalObjectiveType;
			// Only the first goal of each event type is added, which also avoids a duplicate-key
			// exception from Dictionary.Add.
			if (statTypes.Contains(goalType) && !statsInDictionary.Contains(goalType))
			{
				statDictionary.Add(BPScoreboardEvents.TypeToStatString(goalType) + ":", goal.m_progress.ToString());
				statsInDictionary.Add(goalType);
			}
		}

		statDictionary.Add("Number of pets owned:", BingoPop.Get().petDataController.GetNumberOfOwnedPets().ToString());

		return statDictionary;
	}

	public void OnDauberButtonClicked()
	{
		// Logs the tap, then opens the general store with UpdateDauber as its callback so the
		// store can refresh the dauber shown here.
		BingoPop.Get().analytics.SendLegacyLog("profile", "dauber_tab");

		// Don't close this window when entering the store
		BingoPop.Get().lobbyController.ShowGeneralStore( new Action( UpdateDauber ) );
	}

	/// <summary>
	/// Determines whether we can show stats (does it have stats to show, and are those stats accurate).	
	/// </summary>
	/// <returns><c>true</c> if this instance can show stats; otherwise, <c>false</c>.</returns>
	public bool CanShowStats()
	{
		// Stats are refused when there are no active all-time goals, or when the network is
		// unavailable and the clock is also not accurate; being offline with an accurate clock
		// still shows them. Each refusal has side effects: it shows its message and destroys the
		// scrollbar.
		if (BingoPop.Get().goalsController.GetActiveAllTimeGoals().Count <= 0)
		{
			m_noStatsText.SetActive(true);
			Destroy(m_scrollbar.gameObject);
			return false;
		}
		else if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable() && !BingoPop.Get().m_time.IsTimeAccurate())
		{
			m_offlineText.SetActive(true);
			Destroy(m_scrollbar.gameObject);
			return false;
		}

		return true;
	}
}

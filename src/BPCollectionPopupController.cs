/*
 * Adapts the collection popup for this game. The help screen opens a URL window for the configured
 * help popup. The leaderboard is fetched asynchronously, then shown and logged to analytics, and
 * rewards go through a BPRewardWindowQueue. isLeaderboardShowing is set when the window opens and
 * cleared by its hidden callback, which keeps a second leaderboard window from opening while one
 * is up.
 */
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events.Collections;
using Velrilix.Framework.Casual.Leaderboards;
using Velrilix.Framework.Casual.View;
using Velrilix.Library.Inventory;
using System.Collections.Generic;
using Bingo.ReferenceData;

public class BPCollectionPopupController : CollectionPopupController
{
	private bool isLeaderboardShowing = false;

    #region Public methods
    public override void DisplayHelpScreen(CasualViewController controller)
    {
        RDAlert alert = new RDAlert("bad_popup");
        alert.imageUrl = m_helpScreenPopup;

        URLWindowController newAlertWindow = WindowController.InstantiateWindowController(URLWindowController.prefab) as URLWindowController;
        newAlertWindow.Setup(m_helpScreenPopup);
        newAlertWindow.Show();
    }

    public override void DisplayLeaderboard(CasualViewController viewController)
    {          
		if (isLeaderboardShowing)
        {
            return;
        }

        if(!m_collectionEvent.AreLeaderboardsAvailable()){
            return;
        }

		m_collectionEvent.GetUserLeaderboard(OnLeaderboardDataLoaded);
    }

	public override RewardWindowQueue CreateRewardQueue(CasualViewController controller, InventoryController inventoryController)
	{
		return new BPRewardWindowQueue(controller, inventoryController);;
	}
    #endregion

    #region Private methods
    /// <summary>
    /// Runs when the user leaderboard request returns; the window is shown before the open is
    /// logged.
    /// </summary>
    protected void OnLeaderboardDataLoaded(Leaderboard leaderboardData)
    {
        ShowLeaderboardPopup(leaderboardData);
        LogLeaderboardOpen(leaderboardData);
    }

    protected void ShowLeaderboardPopup(Leaderboard leaderboardData) {

		isLeaderboardShowing = true;

        LeaderboardWindowView newAlertWindow = LeaderboardWindowView.CreateWindow(new List<Leaderboard>() { leaderboardData });

        newAlertWindow.SetOnHidden(delegate (){
			isLeaderboardShowing = false;
        });
    }

	protected void LogLeaderboardOpen(Leaderboard leaderboardData)
	{
		// event_name is always logged. Points are added only when the leaderboard has an entry for
		// the player, and position only when that score is above zero, so a score of 0 logs points
		// 0 with no position.
		Dictionary<string, object> attributes = new Dictionary<string, object>();
		attributes.Add("event_name", m_collectionEvent.reference);

		LeaderboardEntity playerEntry = leaderboardData.self;
		if (playerEntry != null)
		{
			attributes.Add("points", playerEntry.score);

			if (playerEntry.score > 0)
			{
				attributes.Add("position", playerEntry.rank);
			}
		}

		BingoPop.Get().analytics.SendLegacyLog("collection_event_leaderboard", "view_leaderboard", attributes);
	}

    #endregion
}

/*
 * Shows an empty-state placeholder only while the leader list for the selected screen and board
 * has no entries. It subscribes to that observable collection's change events and restyles on each
 * change. OnStateChange stores the new screen and board, moves the subscription to the matching
 * collection and restyles at once.
 */
using System.Collections.Specialized;
using UnityEngine;

public class LeaderboardEmptyView : MonoBehaviour {
    public LeaderboardsWindowState view;

    public LeaderboardsWindowState.Screen leaderboardType;
    public LeaderboardsWindowState.Board leaderboardBoard;

    private ObservableCollection<LeaderboardData.Leader> observedLeaders;

    void Start() {
        this.WatchLeaders();
        this.Style();
    }

    void OnDestroy() {
        if (this.observedLeaders != null) {
            this.observedLeaders.CollectionChanged -= this.OnLeadersChanged;
            this.observedLeaders = null;
        }
    }

    private void WatchLeaders() {
        // Unsubscribing from the previous collection first keeps repeated state changes from
        // stacking handlers on old collections.
        this.OnDestroy();
        if (this.view != null && this.view.leaderboard != null) {
            this.observedLeaders = this.GetLeaderCollection();
            this.observedLeaders.CollectionChanged += this.OnLeadersChanged;
        }
    }

    private ObservableCollection<LeaderboardData.Leader> GetLeaderCollection() {
        string boardKey = LeaderboardsWindowState.GetBoardKeyFromBoardType(this.leaderboardBoard);
        switch (this.leaderboardType) {
            case LeaderboardsWindowState.Screen.Friends:
                return this.view.leaderboard.leaderboardBoardData[boardKey].friendLeaders;
            case LeaderboardsWindowState.Screen.World:
                return this.view.leaderboard.leaderboardBoardData[boardKey].worldLeaders;
        }
        // The Rewards and unset screens fall back to the world list.
        return this.view.leaderboard.leaderboardBoardData[boardKey].worldLeaders;
    }

    private void OnLeadersChanged(object sender, NotifyCollectionChangedEventArgs e) {
        this.Style();
    }

    public void Style() {
        // The this != null check uses Unity's destroyed-object test, because Style can run from a
        // collection event or a leaderboard callback after this component is gone.
        if (this != null && this.view != null && this.view.leaderboard != null) {
            // The view stays active only when the list has zero entries. It hides itself as soon
            // as any entry arrives.
            this.gameObject.SetActive(this.GetLeaderCollection().Count <= 0);
        }
    }

    public void OnStateChange(object sender, LeaderboardsWindowState.Screen newScreenType, LeaderboardsWindowState.Board newBoardType) {
        this.leaderboardType = newScreenType;
        this.leaderboardBoard = newBoardType;

        this.WatchLeaders();
        this.Style();
    }
}

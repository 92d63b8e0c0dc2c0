/*
 * Holds the leaderboard window's selected screen and board. It tells the tabs, the two panels and
 * the tab layout whenever either selection changes. For stage leaderboards it builds a
 * StageLeaderboardData from the stage's boards when the window starts, when the theme changes, and
 * when the friends flag is raised. The other components read the data back through
 * GetCurrentBoardData and the rewards checks. SetState runs only once both the screen and the
 * board are set, so the first full refresh happens on the second of the two default selections
 * made in Start.
 */
using System.Collections.Specialized;
using Velrilix.Library.VelrilixTime;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardsWindowState : WindowState {
    /// <summary>
    /// The unset value marks a screen that has not been chosen yet.
    /// </summary>
    public enum Screen {
        Friends,
        World,
        Rewards,
        unset
    }

    /// <summary>
    /// Only Daily, Weekly and Alltime show the board tabs. Collection uses its own data key.
    /// </summary>
    public enum Board {
        Daily,
        Weekly,
        Alltime,
        Collection,
        unset
    }

    public LeaderboardScreen leaderboardScreen;
    public LeaderboardScreen payoutScreen;
    public LeaderboardEmptyView emptyView;
    public TabLayoutController tabController;

    public BPText resetCounter;
    public BPText quantityNameLabel;

    public BDLeaderboardScreenTab[] tabs;
    public BDLeaderboardBoardTab[] boardTypes;

    public GameObject boardsParent;
    public LeaderboardData leaderboard;

    public bool isStageLeaderboard = true;

    /// <summary>
    /// OnFriendsChanged raises this flag from a collection event. Update consumes it on the next
    /// frame and rebuilds the data.
    /// </summary>
    protected bool friendsChangedFlag = false;

    /// <summary>
    /// Both selections start unset, so the first SetScreen and SetBoard calls always count as
    /// changes.
    /// </summary>
    private Screen currentScreen = Screen.unset;
    private Board currentBoard = Board.unset;

    public override void ThemeChanged(object sender, object key, string theme, string oldTheme) {
        if (this.isStageLeaderboard) {
            // The theme string is used as the stage key for the lookup.
            var stage = BingoPop.Get().stages.GetStage(theme);
            this.leaderboard = this.QueryStageLeaderboard(stage);
        }
    }

    protected override void Start() {
        base.Start();

        if(this.currentScreen == Screen.unset) {
            // With the board still unset, this call only records World. The SetBoard call below
            // triggers the single SetState.
            this.SetScreen(Screen.World);
        }
        if(this.currentBoard == Board.unset) {
            this.SetBoard(Board.Daily);
        }

        // The stage data is queried after the panels are first shown. OnLeaderboardComplete
        // restyles the empty view once boards arrive.
        if (this.isStageLeaderboard && BingoPop.Get().lobbyController != null) {
            var stage = BingoPop.Get().lobbyController.currentStage;
            this.leaderboard = this.QueryStageLeaderboard(stage);
        }
    }

    protected override void Update() {
        if (this.leaderboard != null && friendsChangedFlag) {
            friendsChangedFlag = false;
            if (this.isStageLeaderboard) {
                // The cast assumes the current data came from QueryStageLeaderboard, which holds
                // while isStageLeaderboard is true.
                StageLeaderboardData stageLeaderboardData = (StageLeaderboardData)this.leaderboard;
                this.leaderboard = this.QueryStageLeaderboard(BingoPop.Get().stages.GetStage(stageLeaderboardData.stageKey));
            }
        }
        
        base.Update();
    }

    /// <summary>
    /// The stage's boards come from its current leaderboards (Stage.GetLeaderboardViewData), keyed
    /// by interval: one day "daily", seven days "weekly", any other "alltime". World leaders are the
    /// top entries, self the player's entry, rewards the board's rank tiers (first reward of each
    /// tier's group); the current leaderboards hold no friends list, so it stays empty.
    /// </summary>
    private StageLeaderboardData QueryStageLeaderboard(Stage stage) {
        // The object is returned right away and filled inside the callback, so holders of the
        // returned instance see the boards once the callback runs.
        var data = new StageLeaderboardData(stage.stageRef);
        stage.GetLeaderboardViewData(boards => {
            foreach (var board in boards) {
                var boardData = new LeaderboardData.LeaderboardBoardData();
                boardData.endTime = board.endTime;
                // The player counts as unranked when their rank equals the scoreboard's Unranked
                // default.
                boardData.selfLeader = new LeaderboardData.Leader() { rank = board.self.rank, score = board.self.score, facebookId = board.self.userID, unranked = board.self.rank == (int)Velrilix.Library.Scoreboards.ScoreboardEntity.Defaults.Unranked };
                foreach (var entity in board.top) {
                    boardData.worldLeaders.Add(new LeaderboardData.Leader() { rank = entity.rank, score = entity.score, facebookId = entity.userID });
                }
                foreach (var tier in board.GetRewards()) {
                    var reward = tier.m_rewardGroup.GetRewards(BingoPop.Get().Inventory)[0];
                    boardData.rewards.Add(new LeaderboardData.RewardInfo() { reward = reward, amount = reward.GetQuantity(), rangeLower = tier.m_lowerRank, rangeUpper = tier.m_upperRank, scale = 1 });
                }
                // A day is 86400 seconds. An interval of 86400 gives 1 and maps to "daily", 604800
                // gives 7 and maps to "weekly", and any other result maps to "alltime".
                double days = board.GetTimeIntervalInSeconds() / 86400;
                data.leaderboardBoardData[days == 1 ? "daily" : days == 7 ? "weekly" : "alltime"] = boardData;
            }
            this.OnLeaderboardComplete();
        });
        return data;
    }

    public void OnLeaderboardComplete() {
        // The Unity bool check is false once this object is destroyed, which guards callbacks that
        // arrive after the window has closed.
        if (this && this.emptyView != null) {
            this.emptyView.Style();
        }
    }

    public bool ScreenOrBoardUnset() {
        if (this.currentScreen == Screen.unset || this.currentBoard == Board.unset) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// An unset board maps to the "daily" key. A missing key or missing data returns null rather
    /// than throwing.
    /// </summary>
    public LeaderboardData.LeaderboardBoardData GetCurrentBoardData() {
        var boardKey = this.GetCurrentBoardAsKey();

        if (string.IsNullOrEmpty(boardKey) || this.leaderboard == null || this.leaderboard.leaderboardBoardData == null || !this.leaderboard.leaderboardBoardData.ContainsKey(boardKey)) {
            return null;
        }

        return this.leaderboard.leaderboardBoardData[this.GetCurrentBoardAsKey()];
    }

    public Screen GetCurrentScreen() {
        return this.currentScreen;
    }

    public string GetCurrentBoardAsKey() {
        return LeaderboardsWindowState.GetBoardKeyFromBoardType(this.currentBoard);
    }

    public Board GetCurrentBoard() {
        return this.currentBoard;
    }

    public bool DoesBoardHaveRewards(Board boardToCheck) {
        if (boardToCheck == Board.unset || this.leaderboard == null) {
            return false;
        }

        // Unlike GetCurrentBoardData, this indexes the key directly, so the board's key is
        // expected to be present.
        var boardData = this.leaderboard.leaderboardBoardData[LeaderboardsWindowState.GetBoardKeyFromBoardType(boardToCheck)];
        return boardData.HasRewards();
    }

    public bool CurrentBoardHasRewards() {
        return this.DoesBoardHaveRewards(this.currentBoard);
    }

    /// <summary>
    /// Selecting the same screen again does nothing. A new screen is recorded even while the board
    /// is unset, and SetState waits for both selections.
    /// </summary>
    public void SetScreen(Screen screenType) {
        if (this.currentScreen == screenType) {
            return;
        }

        this.currentScreen = screenType;

        if (this.ScreenOrBoardUnset()) {
            return;
        }

        this.SetState();
    }

    public void SetBoard(Board boardType) {
        // The board tabs' parent is toggled even when the board does not change: it is hidden for
        // Collection and unset, and shown for the three timed boards.
        if (boardType != Board.Daily && boardType != Board.Weekly && boardType != Board.Alltime) {
            this.boardsParent.SetActive(false);
        }
        else {
            this.boardsParent.SetActive(true);
        }

        if (this.currentBoard == boardType) {
            return;
        }

        this.currentBoard = boardType;

        if (this.ScreenOrBoardUnset()) {
            return;
        }

        this.SetState();
    }

    /// <summary>
    /// The tabs and both panels update first. The layout comes last because it reads the current
    /// screen and board.
    /// </summary>
    private void SetState() {
        for (int i = 0; i < this.tabs.Length; i++) {
            this.tabs[i].OnScreenChange(this, this.currentScreen);
        }

        this.leaderboardScreen.OnStateChange(this, this.currentScreen, this.currentBoard);
        this.payoutScreen.OnStateChange(this, this.currentScreen, this.currentBoard);

        this.tabController.UpdateTabLayout();
    }

    private void OnFriendsChanged(object sender, NotifyCollectionChangedEventArgs e) {
        this.friendsChangedFlag = true;
    }

    /// <summary>
    /// Any board not listed, including unset, maps to "daily".
    /// </summary>
    public static string GetBoardKeyFromBoardType(Board boardType) {
        switch (boardType) {
            case Board.Daily: return "daily";
            case Board.Weekly: return "weekly";
            case Board.Alltime: return "alltime";
            case Board.Collection: return "collection_event";
            default: return "daily";
        }
    }
}

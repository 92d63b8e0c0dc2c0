/*
 * Drives one leaderboard panel, which is either the rewards panel or the friends/world leader
 * list, from the window state's screen and board changes. The rewards panel loads its reward list
 * prefab the first time it is needed, titles itself with the board's payouts, and refreshes only
 * when the board changes. The list panel follows both list screens and hides on Rewards. Every
 * frame, Update shows a countdown to the board's end time, or hides it when no end time is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardScreen : MonoBehaviour {
    public LeaderboardsWindowState leaderboardController;
    
    public LeaderboardsWindowState.Screen screen;
    public LeaderboardsWindowState.Board board;
    
    public LeaderListView listView;
    public GameObject rewardListView;
    public LeaderboardEmptyView emptyView;
    public GameObject countdownTimerBackground;
    public RectTransform rewardParent;
    
    public BPText countdownTimer;
    public BPText payoutText;

    /// <summary>
    /// These are Resources paths. The collection board uses its own rewards layout.
    /// </summary>
    private const string collectionRewardPrefab = "Prefabs/Leaderboards/CollectionLeaderboardRewardsView";
    private const string stageRewardPrefab = "Prefabs/Leaderboards/StageLeaderboardRewardsView";

    public void OnStateChange(object sender, LeaderboardsWindowState.Screen newScreenType, LeaderboardsWindowState.Board newBoardType) {
        if (this.screen == LeaderboardsWindowState.Screen.Rewards) {
            // The reward list is created only once. The prefab is chosen by the board at that
            // first call, and later board switches reuse the same instance.
            if (this.rewardListView == null) {
                var prefab = stageRewardPrefab;
                if (newBoardType == LeaderboardsWindowState.Board.Collection) {
                    prefab = collectionRewardPrefab;
                }

                // The new list becomes the scroll rect's content so that it scrolls inside
                // rewardParent.
                this.rewardListView = Instantiate(Resources.Load<GameObject>(prefab));
                this.rewardListView.transform.SetParent(this.rewardParent, false);
                this.rewardParent.GetComponent<ScrollRect>().content = this.rewardListView.GetRectTransform();

                // Only the stage reward list needs the controller and scroll rect wired in,
                // because it reads its data through the controller.
                if (newBoardType != LeaderboardsWindowState.Board.Collection && newBoardType != LeaderboardsWindowState.Board.Collection) {
                    LeaderboardRewardListView rewardListView = this.rewardListView.GetComponent<LeaderboardRewardListView>();
                    rewardListView.controller = this.leaderboardController;
                    rewardListView.scrollRectTransform = this.rewardParent;
                }
            }

            // The rewards panel is visible only while Rewards is the selected screen.
            this.gameObject.SetActive(this.screen == newScreenType);

            if (newScreenType == LeaderboardsWindowState.Screen.Rewards) {
                // The title is the board key with underscores turned into spaces, followed by
                // "Payouts" and passed through ToUpperFirstCharacter.
                var leaderboardKey = TextHelper.UnderscoresToSpaces(LeaderboardsWindowState.GetBoardKeyFromBoardType(newBoardType));
                this.payoutText.SetText(TextHelper.ToUpperFirstCharacter(leaderboardKey + " Payouts"), true, false);
            }

            // The board field records which board the list last showed, so a refresh happens only
            // when the board actually changes.
            if (this.board != newBoardType) {
                if (newBoardType == LeaderboardsWindowState.Board.Collection) {
                    // The collection list takes its board data directly, while the stage list
                    // pulls its data through the controller.
                    this.rewardListView.GetComponent<CollectionLeaderboardRewardListView>().RefreshView(this.leaderboardController.GetCurrentBoardData());
                }
                else {
                    var listExtender = this.rewardListView.GetComponent<LeaderboardRewardListView>();
                    listExtender.RefreshListView();
                }

                this.board = newBoardType;
            }
        }
        else if (this.screen == LeaderboardsWindowState.Screen.Friends || this.screen == LeaderboardsWindowState.Screen.World) {
            if (newScreenType == LeaderboardsWindowState.Screen.Friends || newScreenType == LeaderboardsWindowState.Screen.World) {
                this.screen = newScreenType;
                this.board = newBoardType;
                this.listView.leaderboardType = newScreenType;
                this.listView.leaderboardBoard = newBoardType;
                this.listView.RefreshListView();
                this.emptyView.OnStateChange(this, newScreenType, newBoardType);

                this.gameObject.SetActive(true);
            }
            else {
                this.gameObject.SetActive(false);
            }
        }
    }

    private void Update() {
        // This runs only on panels that have a countdown label.
        if (this.countdownTimer != null) {
            var leaderboardBoardData = this.leaderboardController.GetCurrentBoardData();
            if (leaderboardBoardData == null) {
                return;
            }

            var endTime = this.leaderboardController.GetCurrentBoardData().endTime;
            // An end time equal to the time controller's Epoch means the board has no end, and the
            // timer is hidden.
            if (!System.DateTime.Equals(endTime, Velrilix.Library.VelrilixTime.VelrilixTimeController.Epoch)) {
                if (!this.countdownTimerBackground.gameObject.activeInHierarchy) {
                    this.countdownTimerBackground.gameObject.SetActive(true);
                }

                this.UpdateTimer(endTime);
            }
            else {
                this.countdownTimerBackground.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// An end time in the past shows zero. More than 48 hours left shows days and hours (72h), more
    /// than 1 up to 48 hours shows hours and minutes (30h), and 1 hour or less shows minutes and
    /// seconds (45 min).
    /// </summary>
    private void UpdateTimer(System.DateTime endTime) {
        var timeSpan = endTime - BingoPop.Get().m_time.UtcNow();

        if (timeSpan.TotalSeconds < 0) {
            this.countdownTimer.SetText("Refreshes in: " + BingoPop.Get().m_time.TimeSpanToMinutesSecondsString(new System.TimeSpan(0)));
        }
        else {
            if (timeSpan.TotalHours > 48) {
                this.countdownTimer.SetText("Refreshes in: " + BingoPop.Get().m_time.TimeSpanToDaysHoursString(timeSpan));
            }
            else if (timeSpan.TotalHours <= 48 && timeSpan.TotalHours > 1) {
                this.countdownTimer.SetText("Refreshes in: " + BingoPop.Get().m_time.TimeSpanToHoursMinutesString(timeSpan));
            }
            else {
                this.countdownTimer.SetText("Refreshes in: " + BingoPop.Get().m_time.TimeSpanToMinutesSecondsString(timeSpan));
            }
        }
    }
}

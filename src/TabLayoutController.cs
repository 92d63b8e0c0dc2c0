/*
 * Lays out the leaderboard tabs after each selection change. The selected screen tab animates up
 * to a front parent, and the others drop behind. Board tabs are shown only for boards present in
 * the data (on the Rewards screen, only those with rewards), and the board tab strip shrinks by
 * one third of the reference frame for each hidden tab. The selection highlight is sized to the
 * remaining width divided by the number of tabs shown, then follows the current board's tab. The
 * Rewards tab shows only when the current board has rewards.
 */
using Velrilix.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

public class TabLayoutController : MonoBehaviour {
    public RectTransform referenceBoardTabsFrame;
    public GameObject boardTabs;
    public RectTransform tabsBackParent;
    public RectTransform tabsFrontParent;
    public RectTransform tabsReference;

    public RectTransform boardSelect;
    public GameObject dailyTab;
    public GameObject weeklyTab;
    public GameObject alltimeTab;
    public GameObject friendsTab;
    public GameObject worldTab;
    public GameObject rewardsTab;
    public LeaderboardsWindowState leaderboardState;
    public FollowRectTransformView boardTabSelectView;

    /// <summary>
    /// This is the full tab move time in seconds. The front move splits it into 60% and 40%.
    /// </summary>
    private float screenTabAnimateTime = 0.35f;

    void Start() {
        this.SetRewardTabVisibility();
    }

    /// <summary>
    /// The order matters: visibility sets the tab widths before the highlight is pointed at the
    /// current board's tab.
    /// </summary>
    public void UpdateTabLayout() {
        this.SetScreenTabPlacement();
        this.SetBoardTabVisibility();
        this.SetRewardTabVisibility();
        this.SetBoardSelectPosition();
    }

    private void SetScreenTabPlacement() {
        for (int i = 0; i < this.leaderboardState.tabs.Length; i++) {
            BDLeaderboardScreenTab tab = this.leaderboardState.tabs[i];
            if (tab.screen == this.leaderboardState.GetCurrentScreen()) {
                RectTransform r = tab.GetRectTransform();
                // A tab that is already in front is left alone, so choosing the same screen again
                // does not replay the animation.
                if (r.parent != this.tabsFrontParent) {
                    // The lift takes 0.35 × 0.6 = 0.21 s to reach 2 units above the reference and
                    // reparents to the front when it finishes. The settle then takes 0.14 s to
                    // reach the reference height. A tab that has not been laid out before uses
                    // 0.01 s steps, so the first layout snaps into place.
                    VelrilixAnimChain chain = new VelrilixAnimChain(0, 0);
                    VelrilixAnimTransform translateToFront = VelrilixAnim.Get().GenerateTranslate(r.gameObject, r.gameObject.transform.localPosition, new Vector3(r.localPosition.x, this.tabsReference.localPosition.y + 2, r.localPosition.z), tab.initialized ? this.screenTabAnimateTime * 0.6f : 0.01f, () => { tab.GetRectTransform().SetParent(this.tabsFrontParent, false); }, 0, VelrilixAnimEaseType.EaseOutQuad, null);
                    VelrilixAnimTransform translateDownSlightly = VelrilixAnim.Get().GenerateTranslate(r.gameObject, new Vector3(r.localPosition.x, this.tabsReference.localPosition.y + 2, r.localPosition.z), new Vector3(r.localPosition.x, this.tabsReference.localPosition.y, r.localPosition.z), tab.initialized ? this.screenTabAnimateTime * 0.4f : 0.01f, null, 0, VelrilixAnimEaseType.EaseOutQuad, null);
                    chain.Append(translateToFront);
                    chain.Append(translateDownSlightly);
                    VelrilixAnim.Get().AddAnimation(chain);
                }
            }
            else {
                RectTransform r = tab.GetRectTransform();
                // SetParent without a second argument keeps the world position. The tab then
                // slides to 10 units below the reference over 0.35 s, or 0.01 s the first time.
                tab.GetRectTransform().SetParent(this.tabsBackParent);
                VelrilixAnim.Get().Translate(r.gameObject, r.gameObject.transform.localPosition, new Vector3(r.localPosition.x, this.tabsReference.localPosition.y - 10, r.localPosition.z), tab.initialized ? this.screenTabAnimateTime : 0.01f);
            }

            tab.initialized = true;
        }
    }

    /// <summary>
    /// For Collection or unset boards, the highlight keeps its previous target.
    /// </summary>
    private void SetBoardSelectPosition() {
        switch (this.leaderboardState.GetCurrentBoard()) {
            case LeaderboardsWindowState.Board.Daily:
                this.boardTabSelectView.SetTargetTransform(this.dailyTab.GetRectTransform());
                break;
            case LeaderboardsWindowState.Board.Weekly:
                this.boardTabSelectView.SetTargetTransform(this.weeklyTab.GetRectTransform());
                break;
            case LeaderboardsWindowState.Board.Alltime:
                this.boardTabSelectView.SetTargetTransform(this.alltimeTab.GetRectTransform());
                break;
        }
    }

    private void SetBoardTabVisibility() {
        float totalWidth = this.referenceBoardTabsFrame.rect.size.x;

        // Each hidden tab removes one third of the frame width. For example, in a 300-wide frame
        // with only daily and weekly shown, the total is 200, two tabs are shown, and the
        // highlight is 100 wide.
        float minTabWidth = this.referenceBoardTabsFrame.rect.size.x * 0.333333f;
        bool showDaily = false;
        bool showWeekly = false;
        bool showAlltime = false;

        int tabsShown = 0;

        // With no data, all three board tabs are hidden.
        if (this.leaderboardState == null || this.leaderboardState.leaderboard == null) {
            showDaily = false;
            showWeekly = false;
            showAlltime = false;
        }
        else {
            foreach (var key in this.leaderboardState.leaderboard.leaderboardBoardData.Keys) {
                // Keys other than the three timed boards, such as the collection key, add no tab.
                switch (key) {
                    case "daily":
                        if (this.leaderboardState.GetCurrentScreen() != LeaderboardsWindowState.Screen.Rewards ||
                            this.leaderboardState.DoesBoardHaveRewards(LeaderboardsWindowState.Board.Daily)) {
                            showDaily = true;
                            tabsShown++;
                        }

                        break;
                    case "weekly":
                        if (this.leaderboardState.GetCurrentScreen() != LeaderboardsWindowState.Screen.Rewards ||
                            this.leaderboardState.DoesBoardHaveRewards(LeaderboardsWindowState.Board.Weekly)) {
                            showWeekly = true;
                            tabsShown++;
                        }

                        break;
                    case "alltime":
                        if (this.leaderboardState.GetCurrentScreen() != LeaderboardsWindowState.Screen.Rewards ||
                            this.leaderboardState.DoesBoardHaveRewards(LeaderboardsWindowState.Board.Alltime)) {
                            showAlltime = true;
                            tabsShown++;
                        }

                        break;
                }
            }
        }

        // Clamping to at least 1 keeps the highlight width from dividing by zero when no tab is
        // shown; in that case its width is 0.
        tabsShown = Mathf.Max(tabsShown, 1);

        if (!showDaily) {
            totalWidth = Mathf.Max(totalWidth - minTabWidth, 0f);
            this.dailyTab.SetActive(false);
        }
        else {
            this.dailyTab.SetActive(true);
        }

        if (!showWeekly) {
            totalWidth = Mathf.Max(totalWidth - minTabWidth, 0f);
            this.weeklyTab.SetActive(false);
        }
        else {
            this.weeklyTab.SetActive(true);
        }

        if (!showAlltime) {
            totalWidth = Mathf.Max(totalWidth - minTabWidth, 0f);
            this.alltimeTab.SetActive(false);
        }
        else {
            this.alltimeTab.SetActive(true);
        }

        // The strip's sizeDelta x is the total width minus the frame width: 0 with all three tabs
        // shown, and minus one third of the frame for each hidden tab.
        this.boardTabs.GetRectTransform().sizeDelta = new Vector2(totalWidth - this.referenceBoardTabsFrame.rect.size.x, 0);
        this.boardSelect.sizeDelta = new Vector2(totalWidth / tabsShown, this.boardSelect.sizeDelta.y);
    }

    private void SetRewardTabVisibility() {
        if (!this.leaderboardState.CurrentBoardHasRewards()) {
            this.rewardsTab.SetActive(false);
        }
        else {
            this.rewardsTab.SetActive(true);
        }
    }
}

/*
 * Builds the reward grid for the currently selected board, with one prefab item per reward tier.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardRewardListView : ObservableCollectionView<LeaderboardData.RewardInfo> {
    public LeaderboardsWindowState controller;
    public RectTransform scrollRectTransform;
    public GridLayoutGroup gridLayoutGroup;

    protected override void Start() {
        float ratio = this.gridLayoutGroup.cellSize.y / this.gridLayoutGroup.cellSize.x;
        // This fits three cells per row with two gaps between them. For example, a width of 330
        // with spacing 15 gives (330 − 30) / 3 = 100 per cell, and the ratio keeps the prefab's
        // height-to-width proportion.
        float width = (this.scrollRectTransform.rect.width - (this.gridLayoutGroup.spacing.x * 2)) / 3;
        this.gridLayoutGroup.cellSize = new Vector2(width, width * ratio);

        base.Start();
    }

    /// <summary>
    /// Returns null when the board has no rewards or no data.
    /// </summary>
    public override ObservableCollection<LeaderboardData.RewardInfo> GetObservableCollection() {
        if (this.controller.CurrentBoardHasRewards()) {
            var data = new ObservableCollection<LeaderboardData.RewardInfo>();

            var boardData = this.controller.GetCurrentBoardData();
            if (boardData == null) {
                return null;
            }

            foreach (var rewardsInfo in this.controller.GetCurrentBoardData().rewards) {
                // A tier without a reward object is a plain cherry amount and is always kept.
                if (rewardsInfo.reward == null) {
                    data.Add(rewardsInfo);
                }
                else {
                    var amount = rewardsInfo.GetScaledAmount();
                    // A rounded amount of zero drops the tier. For example, a scaled 0.4 rounds to
                    // 0 and is hidden, while 1.6 rounds to 2 and is shown.
                    int rewardAmount = Mathf.RoundToInt(amount);
                    if (rewardAmount > 0) {
                        data.Add(rewardsInfo);
                    }
                }
            }

            return data;
        }
        else {
            return null;
        }
    }

    public override string PrefabPath() {
        return "Prefabs/Leaderboards/LeaderboardRewardListViewItem";
    }
}

/*
 * Shows one prize: its icon is loaded asynchronously from the reward item's sprite path, and its
 * label is the reward's scaled amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPrizeComponentView : MonoBehaviour {
    public Image icon;
    public Text text;

    public void Setup(LeaderboardData.RewardInfo rewardInfo) {
        string inventoryItemPath = InventoryHelper.GetInventoryItemSpritePath(rewardInfo.reward.ItemName);
        BingoPop.Get().Resources.LoadSprite(inventoryItemPath, OnIconLoaded, false);

        this.text.text = rewardInfo.GetScaledAmount().ToString();
    }

    private void OnIconLoaded(bool success, Object sprite) {
        // The as cast leaves the icon empty if the loaded object is not a Sprite.
        this.icon.sprite = sprite as Sprite;
    }
}

/*
 * Shows a single prize with a dynamic icon from a path and an integer quantity label.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPrizeItemView : MonoBehaviour {
    public BPDynamicImage icon;
    public Text amount;

    public void Configure(string iconPath, int quantity) {
        this.icon.SetBaseSprite(iconPath, false, false);
        this.amount.text = quantity.ToString();
    }
}

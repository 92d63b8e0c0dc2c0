/*
 * Fills one summary card from a GameRewardData: loads the icon and an optional background sprite
 * through the resource loader's callbacks, then sets the title and amount text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSummaryViewDebugTextRow : MonoBehaviour {
	public Text		name;
	public Text		qty;
    public Text     count;
	public Text		item;
}

public class GameSummaryViewIcon : MonoBehaviour {
    public	Image	Background;
    public	BPText	Title;
    public	BPText	Amount;
    public	Image	Icon;

    public void Setup(GameRewardData reward, bool showByItemName) {
        string iconName = reward.GetSummaryIcon();
        if (showByItemName) {
            iconName = reward.m_IconPath;
        }

        // The icon is assigned even when loading fails; only the background waits for success, and
        // then it resets its tint to white.
        BingoPop.Get().Resources.LoadSprite(iconName, delegate (bool success, Sprite sprite) {
            Icon.sprite = sprite;
        });

        if (!string.IsNullOrEmpty(reward.m_summaryCardBackground)) {
            BingoPop.Get().Resources.LoadSprite(reward.m_summaryCardBackground, delegate (bool success, Sprite sprite) { 
                if(success){
                    Background.sprite = sprite; Background.color = Color.white; 
                }
            });
        }

        // The plural title is used only when the maximum quantity exceeds 1 and a plural name
        // exists, so QuantityMax 3 with an empty plural name still shows the singular name.
        if (reward.m_rewardData.QuantityMax > 1 && !string.IsNullOrEmpty(reward.m_summaryNamePlural)) {
            Title.SetText(reward.m_summaryNamePlural);
        } else {
            Title.SetText(reward.m_summaryName);
        }

        Amount.SetText(reward.m_summaryValue.ToString());
    }
}

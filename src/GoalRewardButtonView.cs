/*
 * Shows a reward amount and icon on a goal button. The amount is set at once, while the icon is
 * swapped in only if its asynchronous sprite load succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Goals;

public class GoalRewardButtonView : MonoBehaviour
{
    public Image icon;
    public BPText amount;

    public void Setup(string iconPath, int quantity)
    {
        amount.SetText(quantity.ToString());
        BingoPop.Get().Resources.LoadSprite(iconPath, OnIconLoaded);
    }

    void OnIconLoaded(bool success, Sprite sprite)
    {
        if(success)
            icon.sprite = sprite;
    }
}

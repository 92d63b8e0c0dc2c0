/*
 * Shows a completed goal's icon, description and first reward, and runs the supplied callback once
 * the window closes from its redeem button. Both sprites load asynchronously and are applied only
 * on success, so the images keep their prefab defaults if loading fails.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Goals;
using Bingo.Goals;

public class GoalRedeemView : WindowController
{    
    public static string WindowPrefab = "Prefabs/Goals/GoalRedeemView";

    public Goal m_goal;
    public Action redeemCallback;
    public BPText descriptionText;
    public BPText rewardAmountText;
    public Image mainImage;
    public Image rewardIcon;
    public Image rewardClaimedIcon;

    public void Setup(Goal goal, Action onRedeem)
    {
        base.Setup();
        this.m_goal = goal;
        this.redeemCallback = onRedeem;
        rewardClaimedIcon.gameObject.SetActive(false);
        //Setup image
        BingoPop.Get().Resources.LoadSprite(goal.m_iconPath, delegate(bool success, Sprite sprite)
        {
            if(success)
            {
                mainImage.sprite = sprite;                
            }
        });

        //setup text
        descriptionText.SetText(goal.FormattedDescriptionText());
        // The reward quantity is rounded to the nearest whole number for display.
        rewardAmountText.SetText(Mathf.RoundToInt(goal.FirstReward.GetQuantity()).ToString());
        string inventoryItemSpritePath = InventoryHelper.GetInventoryItemSpritePath(goal.FirstReward.ItemName);
        BingoPop.Get().Resources.LoadSprite(inventoryItemSpritePath, delegate(bool success, Sprite sprite)
        {
            if (success)
            {
                rewardIcon.sprite = sprite;
            }
        });
    }

    public void OnRedeemClicked()
    {
        rewardClaimedIcon.gameObject.SetActive(true);
        this.Hide(0f);
    }

    protected override void OnHideComplete()
    {
        // The callback runs after the base hide handling, so it fires once hiding has finished,
        // not at the click.
        base.OnHideComplete();
        if (this.redeemCallback != null)
            redeemCallback();
    }
}

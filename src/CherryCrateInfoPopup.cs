/*
 * Popup that describes a store item paying a daily drip reward over several days. Setup follows
 * the store item's reward group to a drip item, and the drip item's own reward group to the
 * per-day reward. It scales that reward by the player's level-based purchase multiplier and fills
 * the daily and total texts. It loads the background image asynchronously. The claim button sends
 * the player to the cherry or cash store, depending on the reward item, and closes the popup.
 */
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Library.Animation;
using Velrilix.Library.Web;
using UnityEngine;
using UnityEngine.UI;

public class CherryCrateInfoPopup : WindowController
{
    public static string prefabPath = "Prefabs/Store/CherryCrateInfoView";
    [Header("References")]
    public Text Title;
    public Text InfoTextOne;
    public Text InfoTextTwo;
    public Text SavingsText;
    public Image BackgroundImage;
    public BPUIButton ClaimButton;

    private BingoPop m_game;
    private Reward m_dripReward;
    private VelrilixImageCacher m_imageCacher;
    
    public void Setup(BingoPop game, StoreItem dripStoreItem)
    {
        base.Setup();
        m_game = game;

        // The first reward of the store item's group names the drip item. An empty reward list
        // would throw here.
        var dripContentReward = m_game.m_rewardGroups.GetRewardGroup(dripStoreItem.rewardGroupName).GetRewards(game.Inventory)[0];
        var dripRefData = m_game.dripItems.GetDripItem(dripContentReward.ItemName);
        var dripItem = m_game.Inventory.GetItem<DripItem>(dripRefData.reference);

        // The first reward of the drip item's own group is the reward granted each day.
        m_dripReward = game.m_rewardGroups.GetRewardGroup(dripRefData.rewardGroupName).GetRewards(game.Inventory)[0];

        m_imageCacher = new VelrilixImageCacher();
        m_imageCacher.DownloadImage(dripRefData.popupBackgroundPath, (success, sprite) => 
        {
            // On a failed download the prefab's existing background stays.
            if (success)
            {
                this.BackgroundImage.sprite = sprite;
            }
        }, 100f);

        var purchaseScale = m_game.purchaseScales.GetCurrentPurchaseScale(m_game.Inventory.Level);
        var value = 1.0f;

        // Tokens use the cherry multiplier and cash uses the coin multiplier. Any other item keeps
        // 1.0.
        if (m_dripReward.ItemName == "tokens")
        {
            value = purchaseScale.cherryMultiplier;
        }
        else if (m_dripReward.ItemName == "cash")
        {
            value = purchaseScale.coinMultiplier;
        }

        int dailyReward = Mathf.RoundToInt(m_dripReward.GetQuantity() * value);

        //Texts
        var totalReward = dailyReward * dripRefData.numDays;
        InfoTextOne.text = string.Format("Collect all {0} days to get {1} Cherries!", dripRefData.numDays, totalReward.ToString("N0"));
        InfoTextTwo.text = string.Format("Collect {0} Cherries every day for {1} days!", dailyReward.ToString("N0"), dripRefData.numDays);

        SavingsText.text = game.m_localization.TranslateString(dripStoreItem.bannerTextLocalized, dripStoreItem.bannerText);

        ClaimButton.SetText("Claim");

        base.Setup();
    }

    public void ClaimButtonPressed()
    {
        // Any reward item other than tokens or cash just closes the popup.
        if (m_dripReward.ItemName == "tokens")
        {
            m_game.lobbyController.ShowCherryStore();
        }
        else if (m_dripReward.ItemName == "cash")
        {
            m_game.lobbyController.ShowCashStore();
        }

        Hide();
    }
}

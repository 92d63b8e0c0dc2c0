/*
 * Fills a store banner's current and next purchase-scale texts and badge by substituting values
 * into template strings. Each part's visibility can be toggled separately.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreBanner : MonoBehaviour
{
    public Image BadgeImage;
    public BPText BadgePercentageText;
    
    public BPText CurrentPurchaseScaleText;
    public BPText NextPurchaseScaleText;

    /// <summary>
    /// The words "rewards" and "scaleLevel" and the "%" sign in these templates are placeholders
    /// that the Set methods replace.
    /// </summary>
    protected readonly string currentLevelText = "Enjoy +% more rewards!";
    protected readonly string nextLevelText = "Unlock +% at Level scaleLevel";

    public void ShowCurrentPurchaseScale(bool show)
    {
        CurrentPurchaseScaleText.gameObject.SetActive(show);
        BadgePercentageText.gameObject.SetActive(show);
        BadgeImage.gameObject.SetActive(show);
    }

    public void ShowNextPurchaseScale(bool show)
    {
        NextPurchaseScaleText.gameObject.SetActive(show);
    }


    public void SetCurrentPurchaseScale(float scalePercent, string itemType)
    {
        // The scale is a fraction, so 0.25 becomes "25%".
        string scaleText = scalePercent * 100 + "%";
        BadgePercentageText.SetText(scaleText);

        // For example, the item type "Coins" with 0.25 gives "Enjoy +25% more Coins!".
        string newBannerText = currentLevelText.Replace("rewards", itemType);
        newBannerText = newBannerText.Replace("%", scaleText);

        CurrentPurchaseScaleText.SetText(newBannerText);

    }

    public void SetNextPurchaseScale(float scalePercent, int nextLevel)
    {
        string scaleText = scalePercent * 100 + "%";

        // For example, 0.5 at level 20 gives "Unlock +50% at Level 20".
        string newBannerText = nextLevelText.Replace("scaleLevel", nextLevel.ToString());
        newBannerText = newBannerText.Replace("%", scaleText);

        NextPurchaseScaleText.SetText(newBannerText);
    }

   

}

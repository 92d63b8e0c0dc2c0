using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Star meter: fill is current stars over the last tier's requirement, with a marker per tier.
/// </summary>
public class GoneFishinStarProgressBar : MonoBehaviour
{
    public UnityEngine.UI.Image ProgressBar;
    public PrizeDisplay[] Prizes;
    public BPText ProgressText;

    private string ProgressStringValue = "{0}/{1}";

    /// Set the fish progress bar
    public void SetFishProgressBar(Stage stageData)
    {
        // Fallback when the stage has no tiers; the last tier is taken as the highest, so tiers
        // must be in ascending order.
        int starTotalToBreak = 250; // Default to 250

        // Get the star tiers
        List<SpecialObjectStarTier> starTiers = stageData.GetStarTiers();

        if (starTiers != null && starTiers.Count > 0)
        {
            // Get the max score from the star tier data
            starTotalToBreak = starTiers[starTiers.Count - 1].m_starsForReward;
        }

        int starCount = stageData.GetStarCount();

        // Example: 50 of 250 stars gives 0.2; Image.fillAmount clamps values above 1.
        float progressBarValue = (float)starCount / (float)starTotalToBreak;

        this.ProgressBar.fillAmount = progressBarValue;

        // Format string
        this.ProgressText.SetText(string.Format(this.ProgressStringValue, starCount.ToString(), starTotalToBreak.ToString()));

        // Get a Gold Star for each prize 
        string spritePath = InventoryHelper.GetInventoryItemSpritePath("dailybonus", false);

        // Compose the star reward
        string rewardDisplayString = string.Format("+{0}", "1");

        // Get the fish Queens Rewards
        string prizePointString = "10";

        // Loop through to display prize unlocked state
        for (int i = 0; i < this.Prizes.Length && starTiers != null && i < starTiers.Count; i++)
        {
            // Format string
            prizePointString = starTiers[i].m_starsForReward.ToString();

            // Set the star display
            if (starCount >= starTiers[i].m_starsForReward) // The pizes are ordered
            {
                this.Prizes[i].SetPrizeEarned(true, false);
            }
            else
            {
                this.Prizes[i].SetPrizeEarned(false, false);
            }

            // Set the Prize State
            this.Prizes[i].SetPrizeState(spritePath, rewardDisplayString, prizePointString, null);
        }
    }
}

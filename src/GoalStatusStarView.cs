/*
 * Shows or hides one tier star and its fill: with 3 tiers, stars 0 to 2 are shown, and at tier 2
 * stars 0 and 1 are filled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoalStatusStarView : MonoBehaviour
{
    public Image starContainer;
    public Image starFill;

    public void Setup(int starIndex, int currentTier, int totalTiersInSet)
    {
        gameObject.SetActive(IsDisplayed(starIndex, totalTiersInSet) );
        starFill.gameObject.SetActive(IsFilled(starIndex, currentTier) );
    }

    bool IsDisplayed(int starIndex, int totalTiersInSet)
    {
        return starIndex <= totalTiersInSet - 1;
    }

    bool IsFilled(int starIndex, int currentTier)
    {
        return starIndex < currentTier;
    }
}

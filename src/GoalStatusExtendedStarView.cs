/*
 * Shows goal tier progress as text, for example 4/6 for tier 4 of 6.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoalStatusExtendedStarView : MonoBehaviour
{
    public BPText text;

    public void Setup(int currentTier, int totalTiersInSet)
    {
        text.SetText(currentTier + "/" + totalTiersInSet);
    }
}

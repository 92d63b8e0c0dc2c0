/*
 * Shows the postcards-per-card count, with the fader shown only when the count is zero and the
 * label rewritten only when its text differs.
 */
using UnityEngine;

public class PuzzlesPerCardView : MonoBehaviour
{
    [SerializeField] public BPText postcardsPerCardCount;
    [SerializeField] public GameObject postcardFader;

    public void UpdatePostcardCount(int currentPostcardsPerCardCount)
    {
        postcardFader.SetActive(false);
        if (currentPostcardsPerCardCount == 0)
        {
            postcardFader.SetActive(true);
        }

        if (postcardsPerCardCount != null && currentPostcardsPerCardCount.ToString() != postcardsPerCardCount.GetTextComponent().text)
        {
            postcardsPerCardCount.SetText(currentPostcardsPerCardCount.ToString(), false, true);
        }
    }
}

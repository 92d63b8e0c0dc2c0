/*
 * Progress bar split into equal segments, one per fill dot. The number of completed segments, plus
 * a fraction of the next segment, sets both the fill and which dots are shown.
 */
using UnityEngine;

public class GlobalCollectionsProgressLineView : ProgressLineView
{
    // One dot per collection milestone along the bar.
    public GameObject[] fillDots;

    /// <summary>
    /// Moves the bar to the progress and shows the dots already reached.
    /// </summary>
    private void UpdateProgressBar(float progress, int reachedDots, bool animated)
    {
        SetProgress(progress, animated);
        for (int i = 0; i < fillDots.Length; i++)
        {
            fillDots[i].SetActive(i < reachedDots);
        }
    }

    /// <summary>
    /// Only reorders the arguments for UpdateProgress.
    /// </summary>
    public void  UpdateProgressForCollection(float dotCompletion, int achievedDots, bool animated)
    {
        UpdateProgress(achievedDots, dotCompletion, animated);
    }

    /// <summary>
    /// Example: 4 dots, nodeCount 1 and nodeProgress 0.5 give 0.25 + 0.125 = 0.375. A nodeProgress
    /// above 1 fills the next segment fully and also shows its dot, while exactly 1 fills it but
    /// leaves the dot hidden. A nodeCount at or beyond the dot count fills the whole bar.
    /// </summary>
    public void UpdateProgress(int nodeCount, float nodeProgress, bool animated)
    {
        float dotSize = 1f / fillDots.Length;
        float remainingProgress = 0;
        for (int i = 0; i < fillDots.Length; i++)
        {
            if (i < nodeCount)
            {
                remainingProgress += dotSize;
            }
            else if (i == nodeCount)
            {
                if (nodeProgress > 1)
                {
                    remainingProgress += dotSize;
                }
                else {
                    remainingProgress += dotSize * nodeProgress;
                }
            }
        }

        UpdateProgressBar(remainingProgress, nodeCount, animated);

        for (int i = 0; i < fillDots.Length; i++)
        {
            if (i == nodeCount && nodeProgress > 1)
            {
                fillDots[i].SetActive(true);
            }
        }
    }
}

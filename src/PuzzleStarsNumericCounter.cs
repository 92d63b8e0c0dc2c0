/*
 * Writes a completed/total count such as "3/10" into a text field.
 */
using UnityEngine;

public class PuzzleStarsNumericCounter : MonoBehaviour
{
    public BPText m_StarCount;
    public void SetStarCount( int complete, int total )
    {
        m_StarCount.SetText( complete.ToString() + "/" + total.ToString(), true );
    }
}

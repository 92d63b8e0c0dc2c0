/*
 * Holds the image and transition view of one rules icon row.
 */
using UnityEngine;

public class RuleIconListViewItem : MonoBehaviour
{
    public BPDynamicImage image;

    public TransitionView transitionView;
}

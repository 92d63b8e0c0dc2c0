/*
 * Holds the text and transition view of one rules text row.
 */
using UnityEngine;

public class RuleLabelListViewItem : MonoBehaviour
{
    public BPText text;

    public TransitionView transitionView;
}

/*
 * Each frame moves this object toward the target by the per-axis movement fraction of the gap,
 * leaving z unchanged.
 */
using UnityEngine;

public class MatchWidgetPosition : MonoBehaviour
{
    public RectTransform targetToMatch;
    public Vector2 movement = Vector2.one;
    
    void Update()
    {
        Vector3 delta = targetToMatch.position - transform.position;
        delta.Scale(movement);
        transform.position += delta;
    }
}

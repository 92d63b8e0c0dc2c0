/*
 * Scrolls a ScrollRect's content toward a target anchored position over autoScrollTime seconds, or
 * jumps there at once, and pauses BPScrollSnap snapping while the content moves.
 * SetAutoScrollTarget records the target and the arrival time. Update then moves the content each
 * frame until it arrives and restores snapping at the end.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class BPScrollPanel : MonoBehaviour 
{
    public BPScrollSnap scrollSnap;
    public ScrollRect scrollRect;
    public RectTransform content
    {
        get
        {
           return scrollRect.content;
        }
    }

    void Awake()
    {
        if(scrollRect == null)
        {
            scrollRect = gameObject.GetOrAddComponent<ScrollRect>();
        }

        targetPosition = scrollRect.content.anchoredPosition;
    }

    private Vector2 targetPosition;

    private bool isAutoScrolling;
    private bool shouldReenableSnap;
    private float autoScrollArriveTime;
    private float autoScrollTime = 0.8f;

    public void SetAutoScrollTarget(float x, float y, bool isInstant = false)
    {
        targetPosition = new Vector2(x, y);
        if(isInstant)
        {
            scrollRect.content.anchoredPosition = targetPosition;
            isAutoScrolling = false;
            return;
        }
        else
        {
            if(scrollSnap != null)
            {
                scrollSnap.snapEnabled = false;
                shouldReenableSnap = true;
            }
            autoScrollArriveTime = Time.time + autoScrollTime;
            isAutoScrolling = true;
        }
    }

    void Update()
    {
        if(isAutoScrolling)
        {
            if(!scrollRect.content.anchoredPosition.Equals(targetPosition))
            {
                // lerpValue is the elapsed fraction of the scroll, so 0.4 s after the call it is
                // 0.5. Each frame lerps from the current position rather than from the start, so
                // the content covers most of the distance early and slows near the target.
                float lerpValue  = (Time.time - (autoScrollArriveTime - autoScrollTime))/autoScrollTime;

                scrollRect.content.anchoredPosition = Vector2.Lerp(scrollRect.content.anchoredPosition, targetPosition, lerpValue);
                float value = scrollRect.horizontal? scrollRect.horizontalNormalizedPosition : scrollRect.verticalNormalizedPosition;

                // Leaving the 0 to 1 normalized range or passing the arrival time ends the scroll
                // by placing the content exactly on the target.
                if(value < 0 || value > 1 || Time.time > autoScrollArriveTime)
                {
                    scrollRect.content.anchoredPosition = targetPosition;
                    if(shouldReenableSnap)
                    {
                        scrollSnap.snapEnabled = true;
                        shouldReenableSnap = false;
                    }
                    isAutoScrolling = false;
                }
            }
            else
            {
                // The content already sits on the target, so the scroll finishes without moving.
                if(shouldReenableSnap)
                {
                    scrollSnap.snapEnabled = true;
                    shouldReenableSnap = false;
                }
                isAutoScrolling = false;
            }
        }
    }
}

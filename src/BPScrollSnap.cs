using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While enabled for snapping, eases the scroll view's horizontal position to the nearest of its
/// content's pages (one per child) once the scrolling has slowed down.
/// </summary>
public class BPScrollSnap : MonoBehaviour
{
	public ScrollRect scrollRect;
	public bool snapEnabled = true;
	public float snapSpeed = 10f;
	public float velocityThreshold = 50f;

	private void Update()
	{
		if (!snapEnabled || scrollRect == null || scrollRect.content == null)
		{
			return;
		}
		int pages = scrollRect.content.childCount;
		if (pages < 2 || Mathf.Abs(scrollRect.velocity.x) > velocityThreshold)
		{
			return;
		}
		float step = 1f / (pages - 1);
		float target = Mathf.Round(scrollRect.horizontalNormalizedPosition / step) * step;
		scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, target, Time.deltaTime * snapSpeed);
	}
}

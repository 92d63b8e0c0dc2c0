/*
 * Scrolls a strip leftward across a container in an endless loop. Setup forces a layout rebuild so
 * sizes are current, then records the start and end positions. StartAnimation computes a duration
 * from distance and speed and begins the loop. GoLeft resets to the start and schedules a
 * translate, passing itself as the callback along with pauseDelay. StopAnimation clears the flag
 * and skips the running animation, so the next GoLeft only snaps back to the start.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;

public class TickertapeObject : MonoBehaviour 
{
	public RectTransform container;
	public float pauseDelay;
	public float speed;

	private const float offSpacing = 5f;
	private Vector2 startPos;
	private Vector2 endPos;

	private float animTime;

	private bool shouldAnimate;

	private VelrilixAnimTransform currentAnimation;

	public void Setup()
	{
		RectTransform rt = this.GetRectTransform();
		LayoutRebuilder.ForceRebuildLayoutImmediate(rt);

		startPos = rt.localPosition;
		// The end x subtracts the strip width, the container width and the spacing, so the strip
		// moves fully past the container before restarting.
		endPos = new Vector2(
			rt.localPosition.x - rt.sizeDelta.x - container.sizeDelta.x - offSpacing,
			rt.localPosition.y);
		shouldAnimate = true;
	}

	public void StopAnimation()
	{
		if (!shouldAnimate || currentAnimation == null)
		{
			return;
		}

		shouldAnimate = false;
		currentAnimation.SkipAnimation();
	}

	public void StartAnimation()
	{
		// Requires Setup to have run first, since only Setup sets the flag and the positions.
		if(!shouldAnimate)
		{
			return;
		}
		RectTransform rt = this.GetRectTransform();
		float width = this.GetRectTransform().sizeDelta.x;
		// For example, a 400-wide container, a 200-wide strip and speed 2 give (400 + 200 + 5) /
		// 100 / 2 = 3.025.
		animTime =(container.rect.width + width + offSpacing)/ 100f / (speed);

		GoLeft();
	}

	private void GoLeft()
	{
		// The reset happens before the flag check, so a stopped tickertape is left at its start
		// position.
		this.GetRectTransform().localPosition = startPos;
		if(!shouldAnimate)
		{
			return;
		}
		currentAnimation = VelrilixAnim.Get().GenerateTranslate(gameObject, startPos, endPos, animTime, GoLeft, pauseDelay);
		VelrilixAnim.Get().AddAnimation(currentAnimation);
	}
}

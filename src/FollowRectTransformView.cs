/*
 * Each physics step moves this RectTransform toward a point offset from the target's anchored
 * position by half the target's size. It uses acceleration, drag and a speed cap, and snaps into
 * place when close. Locked axes are excluded from the distance and keep their current coordinate.
 * SetTargetTransform plays a sound when the new target sits at a different position from the old
 * one.
 */
using UnityEngine;

public class FollowRectTransformView : MonoBehaviour
{
	public RectTransform targetTransform;

	public float accelerationSpeed;

	public float dragFactor;

	public float maxSpeed;

	public float snapThreshold;

	public float maxSpeedToSnap;

	public bool lockX;

	public bool lockY;

	public AudioClip onMoveSound;

	private Vector2 currentVelocity = Vector2.zero;

	public void SetTargetTransform(RectTransform newTarget)
	{
		if (targetTransform != null && onMoveSound != null && newTarget.anchoredPosition != targetTransform.anchoredPosition)
		{
			BingoPop.Get().audioManager.PlaySound(onMoveSound, SoundCategory.SFX, null);
		}
		targetTransform = newTarget;
	}

	private void FixedUpdate()
	{
		if (!(targetTransform != null))
		{
			return;
		}
		Vector2 targetPosition = targetTransform.anchoredPosition + targetTransform.rect.size * 0.5f;
		Vector2 toTarget = targetPosition - this.GetRectTransform().anchoredPosition;
		if (lockX)
		{
			toTarget.x = 0f;
		}
		if (lockY)
		{
			toTarget.y = 0f;
		}
		// && binds before ||, so the view snaps when it is either slow and exactly on target or
		// within snapThreshold at any speed.
		if (currentVelocity.magnitude < maxSpeedToSnap && toTarget.x == 0f && toTarget.y == 0f || toTarget.magnitude < snapThreshold)
		{
			Vector2 anchoredPosition = targetPosition;
			if (lockX)
			{
				anchoredPosition.x = this.GetRectTransform().anchoredPosition.x;
			}
			if (lockY)
			{
				anchoredPosition.y = this.GetRectTransform().anchoredPosition.y;
			}
			this.GetRectTransform().anchoredPosition = anchoredPosition;
			currentVelocity = Vector2.zero;
		}
		else
		{
			// Example: with acceleration 2, drag 0.9, zero velocity and the target 10 units right,
			// the velocity becomes (1.8, 0); on the next step it becomes (3.8 × 0.9) = 3.42, until
			// it reaches maxSpeed.
			currentVelocity += toTarget.normalized * accelerationSpeed;
			currentVelocity *= dragFactor;
			if (currentVelocity.magnitude > maxSpeed)
			{
				currentVelocity = currentVelocity.normalized * maxSpeed;
			}
			this.GetRectTransform().anchoredPosition += currentVelocity;
		}
	}
}

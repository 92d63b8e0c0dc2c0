/*
 * Rotates the pin graphic in response to the spinner's movement. UpdateRotation receives the
 * absolute scroll distance for the frame: above a quarter of the pin's width it runs a wiggle that
 * swings the angle between maxAngle minus a speed-dependent range and maxAngle; otherwise it tilts
 * according to where a knob sits under the pin and eases back to zero when none does. Every
 * transition into Rising fires a knock sound. Setup must supply the knob container, or nothing
 * rotates.
 */
using UnityEngine;
using Velrilix.Library.Audio;

public class SpinnerPin : MonoBehaviour
{
	private enum AnimationState { Rising, Falling, Idle }

	private RectTransform knobContainer;

	private float maxAngle = 35f;
	private float rotationSpeed = 5f;
	private AnimationState state = AnimationState.Idle;

	public void Setup(RectTransform knobContainer)
	{
		this.knobContainer = knobContainer;
	}

	public void UpdateRotation(float scrollSpeed = 0)
	{
		if (knobContainer == null || knobContainer.childCount == 0)
		{
			return;
		}

		var eulerRotation = transform.rotation.eulerAngles;

		// For example, with a pin 40 units wide, any move of more than 10 units per frame uses the
		// wiggle.
		if (scrollSpeed > this.GetRectTransform().rect.width / 4) // Check to see if this is the wiggle animation
		{
			// A scroll speed of 50 gives a step of 5 and a range of 15, so the angle swings
			// between 20 and 35 degrees in steps of 5.
			var wiggleRotationFactor = scrollSpeed / 10;

			var wiggleRange = 10 + wiggleRotationFactor;
			var wiggleTargetRotation = GetAngleForWiggleAnimation(eulerRotation.z, wiggleRange, wiggleRotationFactor);
			eulerRotation.z = wiggleTargetRotation;

			transform.rotation = Quaternion.Euler(eulerRotation);

			return;
		}

		var targetRot = GetAngleForKnobPositions();
		// Zero means no knob is under the pin.
		if (targetRot == 0)
		{
			// If rotated..
			if (eulerRotation.z > 0)
			{
				SetState(AnimationState.Falling);

				// The pin falls back by rotationSpeed degrees per call and is clamped at zero.
				eulerRotation.z -= rotationSpeed;
				if (eulerRotation.z <= 0)
				{
					eulerRotation.z = 0f;
				}
			}
			else
			{
				SetState(AnimationState.Idle);
			}
		}
		else
		{
			SetState(AnimationState.Rising);
			eulerRotation.z = targetRot;
		}

		transform.rotation = Quaternion.Euler(eulerRotation);
	}

	private float GetAngleForKnobPositions()
	{
		var angle = 0f;

		// A knob counts as under the pin when its x lies within half a knob width either side of
		// the pin; the angle grows with its offset from the left edge, e.g. a knob at the pin's
		// centre gives 17.5 degrees. The first match wins.
		foreach (RectTransform knob in knobContainer)
		{
			var knobXPosition = knob.position.x;
			var pinXMax = transform.position.x + (knob.rect.width / 2);
			var pinXMin = transform.position.x - (knob.rect.width / 2);

			if (knobXPosition > pinXMin && knobXPosition < pinXMax)
			{
				var range = pinXMax - pinXMin;
				var location = Mathf.Abs((knobXPosition - pinXMin) / range);

				angle = maxAngle * location;

				break;
			}
		}

		if (angle > 180) { angle -= 360; }

		return angle;
	}

	private float GetAngleForWiggleAnimation(float currentRotation, float wiggleRange, float wiggleSpeed)
	{
		var targetRotation = 0f;

		// The wiggle stays inside maxAngle minus the range up to maxAngle; leaving that band flips
		// direction and snaps to the bound just crossed.
		var rotationInRange = currentRotation >= maxAngle - wiggleRange && currentRotation <= maxAngle;
		if (state == AnimationState.Falling && !rotationInRange) // check positive bound
		{
			SetState(AnimationState.Rising);
			currentRotation = maxAngle - wiggleRange;
		}
		else if (state == AnimationState.Rising && !rotationInRange) // check negative bound
		{
			SetState(AnimationState.Falling);
			currentRotation = maxAngle;
		}

		switch (state)
		{
			case AnimationState.Falling:
				targetRotation = currentRotation - wiggleSpeed;
				break;

			case AnimationState.Rising:
				targetRotation = currentRotation + wiggleSpeed;
				break;

			// A wiggle starting from Idle begins at the lower bound and moves into Rising.
			default:
				targetRotation = maxAngle - wiggleRange;
				SetState(AnimationState.Rising);
				break;
		}

		// eulerAngles reports 0 to 360, so values above 180 are mapped to their negative
		// equivalent.
		if (targetRotation > 180) { targetRotation -= 360; }

		return targetRotation;
	}

	private void SetState(AnimationState newState)
	{
		if (state == newState) { return; }

		if (newState == AnimationState.Rising)
		{
			BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.SpinnerKnobKnock);
		}

		state = newState;
	}
}

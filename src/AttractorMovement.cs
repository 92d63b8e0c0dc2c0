/*
 * Pulls a RectTransform toward goalPosition with a simple physics step. Each frame it adds a fixed
 * pull toward the goal, removes friction in proportion to velocity and delta time, and moves by
 * the resulting velocity. Go sets the target, starting velocity and callback, while goalPosition
 * is a public field set separately that may change during the run. The run ends, and the callback
 * fires, once the target is within 2 units (it snaps exactly onto the goal), when the target is
 * null, or when Stop is called without skipping.
 */
using System;
using UnityEngine;
using Velrilix.Library.Animation;


/// <summary>
/// This component lets us change the start/end values of an animation
/// mid animation on request to allow for a fullscreen animation football
/// </summary>
public class AttractorMovement : MonoBehaviour
{
	public Vector3 goalPosition;
	private bool bIsRunning;
	private RectTransform targetTransform;
	private System.Action OnComplete;
	private Vector3 velocity = Vector3.zero;
	public float Acceleration;
	public float Friction = 3f;
	public float MaxSpeed = 10f;
	public float SnapDistance = 75;
	float sqMaxSpeed = 100f;

	public void Go(RectTransform transform, Vector3 targetPos, Vector3 startVelocity, float acceleration, float maxSpeed, System.Action onComplete)
	{
		OnComplete = onComplete;
		targetTransform = transform;
		Acceleration = acceleration;
		MaxSpeed = maxSpeed;
		sqMaxSpeed = MaxSpeed * MaxSpeed;
		velocity = startVelocity;
		bIsRunning = true;
	}

	public void Stop(bool skipOnComplete = false)
	{
		GoalReached(skipOnComplete);
	}

	void Update()
	{
		if(!bIsRunning)
		{
			return;
		}

		// A missing or destroyed target ends the run and still fires the callback.
		if(targetTransform == null)
		{
			GoalReached();
			return;
		}

		Vector3 toTarget = goalPosition - targetTransform.localPosition;
		float mag = Math.Abs(toTarget.magnitude);
		//slow down and snap!
		if(mag < 2f)
		{
			targetTransform.localPosition = goalPosition;
			GoalReached();
			return;
		}
		else if(mag < SnapDistance)
		{
			// Within SnapDistance, velocity loses 10% per frame to damp overshoot near the goal;
			// this depends on frame rate.
			velocity *= 0.9f;
		}
		Vector3 toTargetVector = toTarget.normalized;

		// The pull is added once per frame without delta time. For example, an Acceleration of 5
		// adds 5 to velocity every frame, whatever the frame rate.
		Vector3 force = toTargetVector * Acceleration;
		velocity += force;
		velocity -= velocity * Friction * Time.deltaTime;
		targetTransform.localPosition += velocity * Time.deltaTime;
	}

	private void GoalReached(bool skipOnComplete = false)
	{
		bIsRunning = false;
		// Stop(true) ends the movement without invoking the callback.
		if(!skipOnComplete && null != OnComplete)
		{
			OnComplete.Invoke();
		}
	}
}

/*
 * Destroys its own GameObject once timeout seconds of game time have passed since Start.
 */
using UnityEngine;

public class AdsLoadingView : MonoBehaviour
{
	public float hideTime;
	public float timeout = 20;

	void Start()
	{
		hideTime = Time.time + timeout;
	}

	void Update()
	{
		if (Time.time > hideTime)
		{
			// Pushing hideTime far ahead keeps this branch from running again in the frames before
			// Unity finishes the destroy.
			hideTime += 999;
			Destroy(gameObject);
		}
	}
}

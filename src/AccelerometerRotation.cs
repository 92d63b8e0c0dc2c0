/*
 * Rotates this object about Z to follow the device's tilt, averaging the last ten accelerometer
 * angles to smooth jitter.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccelerometerRotation : MonoBehaviour
{
	private int samples = 10;

	private int currentSample;

	private float[] smoothRotation;

	private void Start()
	{
		// Until ten readings arrive, the zero entries set here pull the average toward 0 degrees.
		smoothRotation = new float[samples];
		for (int i = 0; i < samples; i++)
		{
			smoothRotation[i] = 0f;
		}
	}

	private void Update()
	{
		Vector3 acceleration = Input.acceleration;
		// Readings with squared X/Y magnitude of 0.1 or less, such as a device lying flat, are
		// ignored and the last rotation stays.
		if (acceleration.x * acceleration.x + acceleration.y * acceleration.y > 0.1f)
		{
			float angle = Mathf.Atan2(acceleration.y, acceleration.x) * 180f / 3.1416f + 90f;
			smoothRotation[currentSample] = angle;
			// Ring buffer holding the last 10 angles; the rotation is their circular average.
			currentSample = (currentSample + 1) % samples;
			float sumSin = 0f;
			float sumCos = 0f;
			for (int i = 0; i < samples; i++)
			{
				sumSin += Mathf.Sin(smoothRotation[i] * Mathf.Deg2Rad);
				sumCos += Mathf.Cos(smoothRotation[i] * Mathf.Deg2Rad);
			}
			// Averaging sines and cosines handles wraparound: 350 and 10 degrees average to 0, not
			// 180.
			float averageRotation = Mathf.Atan2(sumSin, sumCos) * Mathf.Rad2Deg;
			base.transform.rotation = Quaternion.AngleAxis(averageRotation, new Vector3(0f, 0f, 1f));
		}
	}
}

/*
 * Eases a sprite's shader cutoff toward a target fill: each frame closes a tenth of the gap
 * between percentage and the shown value, stopping once within 0.01, and writes 1 minus the shown
 * value.
 */
using Velrilix.Library.Animation;
using UnityEngine;

public class AlphaMaskProgressBar : MonoBehaviour
{
	public SpriteRenderer barTexture;

	float actualPercentage;

	public float percentage
	{
		get; set;
	}

	// Use this for initialization
	void Start ()
	{
		this.barTexture.material.SetFloat("_MainCutoff", 1 - actualPercentage);
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Mathf.Abs(percentage - actualPercentage) > 0.01f)
		{
			actualPercentage += (percentage - actualPercentage) / 10f;

			this.barTexture.material.SetFloat("_MainCutoff", 1 - actualPercentage);
		}
	}
}

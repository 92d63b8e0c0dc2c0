/*
 * Holds the state of one particle. BPParticleSystem sets it when the particle spawns and reads it
 * on every fixed step.
 */
using UnityEngine;
using UnityEngine.UI;

public class BPParticle : MonoBehaviour {
	/// <summary>
	/// When set, the owning system removes this particle on its next update pass. Removal clears
	/// the flag again.
	/// </summary>
	public bool killFlag = false;
	
	public float startTime { get; set; }
	public float lifetime = 0.0f;
	public Vector3 velocity;
	public Color startColor = Color.white;
	public Color endColor = Color.white;
	public float friction = 0.0f;
	public float rotationRate = 0;
	public float forceOverLifetime;
	
	public BPDynamicImage image;
	
	public void SetSprite(Sprite newSprite)
	{
		image.SetSprite(newSprite);
	}
	public void SetMaterial(Material material)
	{
		image.image.material = material;
	}
}

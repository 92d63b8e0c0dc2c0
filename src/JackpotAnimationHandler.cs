/*
 * Drives jackpot lights on two controllers and staged particle bursts. ShowLights resets the
 * particle stage and switches the lights on. Each later FlipLightsOn also starts the next parent's
 * particle systems, while FlipLightsOff only dims the lights.
 */
using System;
using UnityEngine;
using Velrilix.Library.Animation;

public class JackpotAnimationHandler : MonoBehaviour
{
	public GameObject[] ParticleParents;
	
	public JackpotLightsController topLightsController;
	public JackpotLightsController botLightsController;
	
	/// <summary>
	/// Index of the next ParticleParents entry to start; once it reaches the array length, further
	/// calls start no particles. With three parents, only the first three FlipLightsOn calls after
	/// ShowLights emit.
	/// </summary>
	private int particleGroup;
	
	public void ShowLights() {
		particleGroup = 0;
		topLightsController.ShowLights();
		botLightsController.ShowLights();
		FlipLightsOn();
	}
	
	public void FlipLightsOn() {
		FlipLights(true);
		ShowParticles();
	}
	
	public void FlipLightsOff() {
		FlipLights(false);
	}
	
	public void FlipLights(Boolean lit) { 
		topLightsController.FlipLights(lit);
		botLightsController.FlipLights(lit);
	}
	
	public void HideLights() {
		topLightsController.HideLights();
		botLightsController.HideLights();
	}
	
	public void ShowParticles() {
		if (particleGroup >= ParticleParents.Length) {
			return;
		}
		BPParticleSystem[] particles = ParticleParents[particleGroup].GetComponentsInChildren<BPParticleSystem>();
		for( int index = 0; index < particles.Length; index++)
		{		
			particles[index].StartEmitting(true);			
		}
		particleGroup++;
	}
}

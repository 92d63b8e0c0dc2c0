/*
 * Turns off the attached Animator once base layer 0 is resting in a named state with no transition
 * in progress.
 */
using UnityEngine;
using Velrilix.Core;

[RequireComponent (typeof(Animator))]
public class AnimatorAssistant : MonoBehaviour {
	
	private void DisableAnimator(string stateName)
	{
		Animator animator = GetComponent<Animator>();
		AnimatorStateInfo currStateInfo = animator.GetCurrentAnimatorStateInfo(0);
		
		// The full path hash is the layer name, a dot, then the state name: layer "Base Layer" and
		// state "Idle" give "Base Layer.Idle".
		if (!animator.IsInTransition(0) && currStateInfo.fullPathHash == Animator.StringToHash(animator.GetLayerName(0) + "." + stateName))
		{
			animator.enabled = false;
		}
	}
}

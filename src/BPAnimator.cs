/*
 * Plays the Animator state named animStateName plus a resolution suffix on Start, and replays it
 * whenever the suffix changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class BPAnimator : MonoBehaviour
{
	public string animStateName;
	public Animator animator;

	private string currentResolutionExtension = "@2x";

	void Awake()
	{
		if(animator == null)
		{
			animator = GetComponent<Animator>();
		}
	}

	void Start()
	{
		Play();
	}
		
	private void Play()
	{
		if(animator == null)
		{
			animator = GetComponent<Animator>();
		}
		// With the default suffix, a name of "Idle" plays the state "Idle@2x".
		animator.Play(animStateName + currentResolutionExtension);
	}

	private void SetResolutionExtension(string ext = "")
	{
		currentResolutionExtension = ext;
		Play();
	}
}

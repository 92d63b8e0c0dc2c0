/*
 * Starburst effect that starts hidden and stays visible only when play was requested.
 * handleOnStart hides it again if it became active without play, and handleOnComplete clears the
 * request.
 */
using UnityEngine;

public class StarburstHelper : MonoBehaviour {

	// Use this for initialization
	void Awake () 
	{
		gameObject.SetActive(false);		
	}

	public void play()
	{
		// Unity's object check skips a component that has been destroyed.
		if (this)
		{
			shouldPlay = true;
			gameObject.SetActive(true);
		}
	}

	public void setCenterSprite(string spritePath)
	{
		icon.SetBaseSprite(spritePath);
		icon.gameObject.SetActive(true);
	}

	public bool destroyOnComplete;
	public BPDynamicImage icon;

	private Animator anim;
	private bool shouldPlay;
	public bool pauseOnPlay = true;

	public void handleOnStart()
	{
		if (pauseOnPlay && !shouldPlay)
		{
			gameObject.SetActive(false);
		}
	}

	public void handleOnComplete()
	{
		if (destroyOnComplete)
		{
			gameObject.SetActive(false);
		}

		shouldPlay = false;
	}
}

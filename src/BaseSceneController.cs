using System;
using Velrilix.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

public class BaseSceneController : StackableViewController
{
	//Base Background
	public TransitionView[]	transitionableViews;	//Array of other transition views that will be transitioned with this scene.

	//Background Image Handling
	public Image lastBackground;					//The previous background image (can't be as low quality as default as it shows while slower assets are loading)
	public Image currentBackground;					//Current background image 
	private static Action killWindowAction;
	protected float transitionOutTime = 1.2f;		//About a half second longer than the lobby timing because the background fade out should be slower
	protected float transitionInTime = 1.2f;		//About a half second longer than the lobby timing because the background fade in should be slower

	public override void Initialize()
	{
		LoadBackgroundSprite();
		base.Initialize();
	}

	protected virtual void LoadBackgroundSprite()
	{
		// The path must be set before loading, since both load branches read it.
		CurrentBackgroundSprite = GetBackgroundSpritePath();

        //When scenes are loaded directly without a game, the background is loaded synchronously.
        if (Game != null)
        {
            // The previous background is requested first because it shows while the current one
            // loads.
            BingoPop.Get().Resources.LoadSprite(LastBackgroundSprite, OnLastBackgroundLoaded, true);
            BingoPop.Get().Resources.LoadSprite(CurrentBackgroundSprite, OnBackgroundLoaded, true);
        }
        else
        {
            Sprite sprite = Resources.Load<Sprite>(CurrentBackgroundSprite);
            OnBackgroundLoaded(true, sprite);
        }
	}

	public override Vector3 BackgroundOffset
	{
		// The getter always reports zero, and the setter moves only the previous-background image.
		get { return Vector3.zero; }
		set 
		{ 
			lastBackground.gameObject.transform.localPosition = value; 
		}
	}

	//Called when we change the sprite object on the image containing the sprite
	//This will load the background sprite into the object!
	protected override void OnLastBackgroundSet()
	{
		// An empty path is ignored. Without a Game, nothing is loaded here.
		if (string.IsNullOrEmpty(LastBackgroundSprite)) return;
        if (Game != null)
        {
            BingoPop.Get().Resources.LoadSprite(LastBackgroundSprite, OnLastBackgroundLoaded, true);
        }
	}

	//Overridable method to allow subclasses to set custom background sprites.
	public virtual string GetBackgroundSpritePath()
	{
		return "Sprites/Lobby/standardLobbyBG";
	}

	public void SetBackgroundOffset(float xPos = 0)
	{
		Vector2 newPos = lastBackground.gameObject.transform.localPosition;
		float destPos = xPos;
		// The lerp moves only part of the way each call, so this must run every frame to settle.
		// At 60 fps the factor is about 0.05, so going from 0 toward 100 moves 5 units on the
		// first frame.
		newPos.x = Mathf.Lerp(newPos.x, destPos, Time.deltaTime * 3);
		if(lastBackground != null)
		{
			lastBackground.gameObject.transform.localPosition = newPos;
		}
		if(currentBackground != null)
		{
			currentBackground.gameObject.transform.localPosition = newPos;
		}
	}

	public void ChangeBackgroundSprite(string newSpritePath)
	{
		// A null current path falls back to the default, so the previous-background image always
		// has a sprite to load.
		if(CurrentBackgroundSprite == null)
		{
			CurrentBackgroundSprite = DefaultBackgroundSprite;
		}
		
		// Copy the outgoing path before overwriting it, so the old sprite can stay visible
		// underneath while the new one fades in.
		LastBackgroundSprite = CurrentBackgroundSprite;
		CurrentBackgroundSprite = newSpritePath;

		BingoPop.Get().Resources.LoadSprite (LastBackgroundSprite, (bool lastSuccess, Sprite lastSprite) => 
		{
			OnLastBackgroundLoaded(lastSuccess, lastSprite);

			lastBackground.color = Color.white;
			lastBackground.gameObject.SetActive(true);
			// The new background starts fully transparent over an opaque old one, then fades to
			// opaque over transitionOutTime.
			currentBackground.color = new Color(1, 1, 1, 0);
			currentBackground.gameObject.SetActive(true);
			// The new sprite is requested only after the old one is in place, so nothing blank
			// shows during the fade.
			BingoPop.Get().Resources.LoadSprite (CurrentBackgroundSprite, (bool success, Sprite sprite) => 
			{
				OnBackgroundLoaded(success, sprite);

				VelrilixAnim.Get().ChangeColor(currentBackground, new Color(1, 1, 1, 1), transitionOutTime, () =>
				{
				}, 0.0f, VelrilixAnimEaseType.Linear);
			}, true);
		}, true);
	}

	public override void TransitionOut(Action completion, bool animated)
	{
		//Set some values locally on the TransitionView level
		TransitionOutStart();

		TransitionViewsOut();

		//"lastBackgroundImage" will stick around until this BaseSceneView is closed!
		lastBackground.gameObject.SetActive(true);
		TransitionOutComplete(completion);
	}

	private void TransitionInFinalize(Action completion)
	{
		TransitionViewsIn ();

		TransitionInComplete(completion);
		OnTransitionInFinalized();
	}

	protected virtual void OnTransitionInFinalized()
	{

	}

	//Sprite Loaded Callback
	private void OnBackgroundLoaded(bool success, Sprite sprite)
	{
		// On failure the image keeps whatever sprite it already had.
		if(success)
		{
			currentBackground.sprite = sprite;
		}
	}

	//Sprite Loaded Callback
	private void OnLastBackgroundLoaded(bool success, Sprite sprite)
	{
		if(success)
		{
			lastBackground.sprite = sprite;
		}
	}

	private void OnEnable()
	{
		if(Game != null)
		{
			Game.userController.SetScene(UserController.GameSceneState.GameIntro);
		}
	}

	//Calls the TransitionIn animation for all of the other associated transitionable views
	public virtual void TransitionViewsIn()
	{
		// Null entries are skipped, but the array itself must be assigned.
		for(int index = 0; index < transitionableViews.Length; ++index)
		{
			TransitionView view = transitionableViews[index];
			if(view != null)
			{
				view.TransitionIn(true, null);
			}
		}
	}

	//Calls the TransitionOut animation for all of the other associated transitionable views
	public virtual void TransitionViewsOut()
	{
		for(int index = 0; index < transitionableViews.Length; ++index)
		{
			TransitionView view = transitionableViews[index];
			if(view != null)
			{
				view.TransitionOut(null);
			}
		}
	}

	public override void TransitionIn(Action completion, bool animated)
	{
		//Set some values locally on the TransitionView level
		TransitionInStart();

		if(animated)
		{
			// Start transparent so the fade runs from alpha 0 to 1. Finalization waits for the
			// fade's completion callback.
			currentBackground.color = new Color(1, 1, 1, 0);
			currentBackground.gameObject.SetActive(true);
			VelrilixAnim.Get().ChangeColor(currentBackground, new Color(1, 1, 1, 1), transitionInTime, () =>
			{
				TransitionInFinalize(completion);
			}, 0.0f, VelrilixAnimEaseType.Linear);
			// The previous background stays visible beneath the fading current one.
			lastBackground.gameObject.SetActive(true);
		}
		else
		{
			// Without animation, linked views and completion run immediately.
			TransitionInFinalize(completion);
		}
	}
}

/*
 * Runs the show and hide life cycle of one dialog panel on a Unity UI canvas. SetController
 * attaches a content controller under content, and SetParentController links the controller that
 * receives OnViewShown and OnViewHidden. Show and Hide either act at once or set a countdown that
 * Update runs down. DoShow registers the dialog, builds and registers an optional dimming overlay,
 * and slides dialog in; DoHide unregisters both and slides it out. When the hide finishes, the
 * parent is told and the whole view object is destroyed.
 */
using UnityEngine;
using Velrilix.Library.Animation;
using UnityEngine.UI;
using Velrilix.Framework;
using Velrilix.Framework.Casual;

public class DialogView : MonoBehaviour
{
	/// <summary>
	/// When true, DoShow builds a full-screen overlay behind the dialog and registers it with the
	/// overlay manager; hiding or destroying the view releases it.
	/// </summary>
	public bool showOverlay = false;

	public GameObject overlay;
	/// <summary>
	/// Tint for the overlay Image: black at 70% opacity by default.
	/// </summary>
	public Color overlayColor = new Color(0, 0, 0, 0.7f);

	public bool showCloseButton = false;
	public Button closeButton;

	public GameObject title;
	/// <summary>
	/// Added to the title text's preferred width to size the title's parent: text 240 wide gives a
	/// parent 350 wide.
	/// </summary>
	public float titlePadding = 110;

	public bool showBackButton = false;
	public Button backButton;

	public GameObject dialog;
	public GameObject content;
	public GameObject foreground;

	public BPDynamicImage background;
	public DialogView contentView;

	public const float DefaultAnimationDuration = 0.3f;

	/// <summary>
	/// When set and the dialog manager counts more than one dialog, the overlay is registered with
	/// a fade duration of zero.
	/// </summary>
	public bool autoSeamlessOverlay = false;

	/// <summary>
	/// These flags decide whether the overlay fades with the dialog. A false hide flag makes DoHide
	/// leave the overlay for OnHideComplete to release.
	/// </summary>
	public bool animateOverlayOnShow = true;
	public bool animateOverlayOnHide = true;
	public float showAnimationDuration = DefaultAnimationDuration;
	public float hideAnimationDuration = DefaultAnimationDuration;

	public enum Animation
	{
		None,
		MoveLeft,
		MoveRight,
		MoveUp,
		MoveDown
	}

	public delegate void AnimationObserver (DialogView sender);

	public Animation showAnimation;
	public Animation hideAnimation;

	public AnimationObserver showObservers;

	private DialogController parentController = null;

	public int dialogLayer=0;
	public enum KV
	{
		DialogLayer
	}

	#region Mono
	/// <summary>
	/// Starts with overlay, title and dialog inactive so nothing shows until DoShow; dialog must be
	/// assigned because it is used without a null check.
	/// </summary>
	public virtual void Awake()
	{
		if(overlay != null)
		{
			overlay.SetActive(false);
		}

		if(title)
		{
			title.SetActive(false);
		}

		dialog.SetActive(false);
	}
	#endregion

	/// <summary>
	/// Stores the controller that is told when showing and hiding end. The close button gets the
	/// parent's CloseDialog as its action only if a button exists and no callback was set earlier,
	/// so an earlier callback keeps priority.
	/// </summary>
	public void SetParentController(DialogController parent)
	{
		parentController = parent;

		if(closeButton != null && m_closeButtonCallback == null && parent != null)
		{
			m_closeButtonCallback = parentController.CloseDialog;
		}
	}

	/// <summary>
	/// Links the controller to this view, then parents it under content; passing false keeps its
	/// local layout rather than its world position.
	/// </summary>
	public void SetController(DialogController contentController)
	{
		contentController.SetChildView(this);
		contentController.transform.SetParent(content.transform, false);
	}

	public void AddToForeground(GameObject foregroundContent)
	{
		foregroundContent.transform.SetParent(foreground.transform, false);
	}

	/// <summary>
	/// Returns the name of content's first child, which after SetController is the controller
	/// object, or an empty string when content is missing or has no children. The name is passed
	/// when unregistering the overlay.
	/// </summary>
	public string GetDialogContentName()
	{
		string contentName = string.Empty;

		if (content != null && content.transform.childCount > 0)
		{
			contentName = content.transform.GetChild(0).name;
		}

		return contentName;
	}

	/// <summary>
	/// Releases an overlay that is still held when the object is destroyed without a hide. DoHide
	/// and OnHideComplete null the field after releasing it, so these paths don't unregister it
	/// twice.
	/// </summary>
	void OnDestroy()
	{
		if (BingoPop.Get() != null && BingoPop.Get().overlayManager != null && showOverlay && overlay != null)
		{
			BingoPop.Get().overlayManager.UnregisterOverlay(overlay, 0.0f, GetDialogContentName());
			overlay = null;
		}
	}

	#region Animations
	/// <summary>
	/// Runs at the end of every hide, animated or not. It tells the parent, releases the overlay
	/// when DoHide left it because animateOverlayOnHide was off, and then destroys the whole view
	/// object.
	/// </summary>
	public virtual void OnHideComplete()
	{
		if(parentController == null)
		{
			Debug.Log ("View does not have a parent controller! - " + name);
		}
		else
		{
			parentController.OnViewHidden(this);
		}

		if (showOverlay && !animateOverlayOnHide && overlay != null)
		{
			BingoPop.Get().overlayManager.UnregisterOverlay(overlay, 0.0f, GetDialogContentName());
			overlay = null;
		}

		if(this != null && gameObject != null) {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Records the animation for DoShow. A positive delay is stored as a countdown for Update, and
	/// zero or less shows at once. Unity's bool test on this is false for a destroyed view, which
	/// then does nothing.
	/// </summary>
	public virtual void Show(Animation animation = Animation.None, float delay = 0, float animationDuration = DefaultAnimationDuration, int animationOptions = 0)
	{
		if(!isActiveAndEnabled)
		{
			Debug.Log ("THIS SHOULD HAVE BEEN FIXED PROPERLY!: " + this);
		}

		showAnimation = animation;
		showAnimationDuration = animationDuration;

		if (this)
		{
			if(delay > 0)
			{
				timeToShow = delay;
			}
			else
			{
				DoShow();
			}
		}
	}

	/// <summary>
	/// Drives the delayed show and hide. Timers sit at -1 when idle; each frame subtracts deltaTime
	/// and fires once on reaching zero. For example, a 0.5 second delay at 60 fps fires after about
	/// 30 frames. Hide is checked before show within the same frame.
	/// </summary>
	void Update()
	{

		if(waitingToShow == true && isActiveAndEnabled == true)
		{
			waitingToShow = false;
			Show (DialogView.Animation.None, 0f, DefaultAnimationDuration, 0);
		}

		if(timeToHide > 0)
		{
			timeToHide -= Time.deltaTime;

			if(timeToHide <= 0)
			{
				DoHide();
			}
		}



		if(timeToShow > 0)
		{
			timeToShow -= Time.deltaTime;
			
			if(timeToShow <= 0)
			{
				DoShow();
			}
		}
	}

	bool waitingToShow = false;

	float timeToShow = -1;
	float timeToHide = -1;

	/// <summary>
	/// Registers the dialog first and prepares the overlay while it is inactive, so it is never
	/// seen half configured. It then activates dialog and starts the slide-in, or finishes at once.
	/// </summary>
	void DoShow()
	{
		BingoPop.Get().overlayManager.RegisterDialog(this);

		if(showOverlay == true)
		{
			if(overlay == null)
			{
				overlay = new GameObject("_overlay");
			}

			overlay.SetActive(false);

			Image overlayImage = overlay.GetOrAddComponent<Image>();
			overlayImage.color = overlayColor;
			
			overlay.transform.SetParent(gameObject.transform, false);
			// Unity UI draws earlier siblings first, so the overlay sits behind the dialog.
			overlay.transform.SetAsFirstSibling();
			
			RectTransform rect = overlayImage.GetRectTransform();
			
			// The x size always takes the longer screen side, converted from pixels to canvas
			// units by the scale factor: 1920x1080 and 1080x1920 at factor 2 both give 960 by 540.
			if(Screen.width > Screen.height)
			{
				rect.sizeDelta = new Vector3(Screen.width, Screen.height) / CasualSceneManager.GetCanvas().scaleFactor;
			}
			else
			{
				rect.sizeDelta = new Vector3(Screen.height, Screen.width) / CasualSceneManager.GetCanvas().scaleFactor;
			}
		}
		
		dialog.SetActive(true);
		
		if(showOverlay == true)
		{
			overlay.SetActive(true);
			
			// The overlay fades only when there is a show animation and animateOverlayOnShow is
			// set; autoSeamlessOverlay with two or more dialogs also forces a duration of zero.
			float animationDuration = showAnimation == Animation.None || (animateOverlayOnShow == false) ? 0.0f : showAnimationDuration;

			float c = 0;
			if (BingoPop.Get() != null)
			{
				c = BingoPop.Get().dialogManager.DialogCount();
			}

			if (autoSeamlessOverlay && c > 1)
			{
				animationDuration = 0.0f;
			}

			if (BingoPop.Get() != null && BingoPop.Get().overlayManager != null)
			{
				BingoPop.Get ().overlayManager.RegisterOverlay(overlay, animationDuration);
			}
		}
		
		// These buttons are only ever switched off here, never switched on.
		if(showCloseButton == false && closeButton != null)
		{
			closeButton.gameObject.SetActive (false);
		}
		
		if(showBackButton == false && backButton != null)
		{
			backButton.gameObject.SetActive (false);
		}
		
		Vector3 pos = dialog.transform.localPosition;
		
		// Each slide starts one screen width or height away from the current local position and
		// ends at it. MoveLeft from (0,0) with width 1080 starts at (1080,0). OnShowComplete runs
		// when the tween ends, or at once for None.
		switch(showAnimation)
		{
			case Animation.MoveLeft:
			{
				VelrilixAnim.Get().TranslateFrom(dialog, (Vector2)(new Vector3(Screen.width, 0) + pos), showAnimationDuration, OnShowComplete, 0, Velrilix.Library.Animation.VelrilixAnimEaseType.Linear);
				break;
			}
			
			case Animation.MoveRight:
			{
				VelrilixAnim.Get().TranslateFrom(dialog, (Vector2)(new Vector3(-Screen.width, 0) + pos), showAnimationDuration, OnShowComplete, 0, Velrilix.Library.Animation.VelrilixAnimEaseType.Linear);
				break;
			}
			
			case Animation.MoveUp:
			{
				VelrilixAnim.Get().TranslateFrom(dialog, (Vector2)(new Vector3(0, -Screen.height) + pos), showAnimationDuration, OnShowComplete, 0, Velrilix.Library.Animation.VelrilixAnimEaseType.Linear);
				break;
			}
			 
			case Animation.MoveDown:
			{
				VelrilixAnim.Get().TranslateFrom(dialog, (Vector2)(new Vector3(0, Screen.height) + pos), showAnimationDuration, OnShowComplete, 0, Velrilix.Library.Animation.VelrilixAnimEaseType.Linear);
				break;
			}
			
			default:
			{
				OnShowComplete();
				
				break;
			}
		}
	}

	public virtual void OnShowComplete()
	{
		if(parentController != null)
		{
			parentController.OnViewShown(this);
		}
	}
	
	/// <summary>
	/// Mirrors Show: stores the hide animation and duration, then either counts down a positive
	/// delay in Update or hides now.
	/// </summary>
	public void Hide(Animation animation = Animation.None, float delay = 0f, float animationDuration = DefaultAnimationDuration)
	{
		hideAnimation = animation;
		hideAnimationDuration = animationDuration;
		
		if(delay > 0.0f)
		{
			timeToHide = delay;
		}
		else
		{
			DoHide();
		}
	}
	
	/// <summary>
	/// With animateOverlayOnHide set, the overlay fades out with the hide duration (instantly for
	/// None) and is released here; otherwise OnHideComplete releases it. The dialog is unregistered
	/// before the slide starts.
	/// </summary>
	private void DoHide()
	{
		if(showOverlay && animateOverlayOnHide &&  overlay != null)
		{
			if (BingoPop.Get() != null && BingoPop.Get().overlayManager != null)
			{
				BingoPop.Get().overlayManager.UnregisterOverlay(overlay, hideAnimation == Animation.None ? 0.0f : hideAnimationDuration, GetDialogContentName());
			}
			
			overlay = null;
		}

		BingoPop.Get().overlayManager.UnregisterDialog(this);
		
		// When dialog is null, neither a tween nor OnHideComplete runs, so the parent is not told
		// and the object is not destroyed.
		if(dialog != null)
		{
			Vector3 pos = dialog.transform.localPosition;
			
			// Each slide ends one screen dimension past the current position in the named
			// direction, the reverse of the show offsets. OnHideComplete runs when the tween ends,
			// or at once for None.
			switch(hideAnimation)
			{
				case Animation.MoveLeft:
				{
					VelrilixAnim.Get().TranslateTo(dialog, (Vector2)(new Vector3(-Screen.width, 0) + pos), hideAnimationDuration, () => {OnHideComplete();}, 0, Velrilix.Library.Animation.VelrilixAnimEaseType.Linear);
					break;
				}
				
				case Animation.MoveRight:
				{
					VelrilixAnim.Get().TranslateTo(dialog, (Vector2)(new Vector3(Screen.width, 0) + pos), hideAnimationDuration, () => {OnHideComplete();}, 0, Velrilix.Library.Animation.VelrilixAnimEaseType.Linear);
					break;
				}
				
				case Animation.MoveUp:
				{
					VelrilixAnim.Get().TranslateTo(dialog, (Vector2)(new Vector3(0, Screen.height) + pos), hideAnimationDuration, () => {OnHideComplete();}, 0, Velrilix.Library.Animation.VelrilixAnimEaseType.Linear);
					break;
				}
				
				case Animation.MoveDown:
				{
					VelrilixAnim.Get().TranslateTo(dialog, (Vector2)(new Vector3(0, -Screen.height) + pos), hideAnimationDuration, () => {OnHideComplete();}, 0, Velrilix.Library.Animation.VelrilixAnimEaseType.Linear);
					break;
				}
				
				default:
				{
					OnHideComplete();
					
					break;
				}
			}
		}
	}
	#endregion Animations
	
	/// <summary>
	/// Non-empty text activates the title and widens its parent to fit; null or empty text hides
	/// it. The title object needs a BPText component.
	/// </summary>
	public virtual void SetTitle(string titleText)
	{
		if(title != null)
		{
			if(!string.IsNullOrEmpty(titleText))
			{
				title.SetActive(true);
				
				BPText titleLabel = title.GetComponent<BPText>();
				titleLabel.SetText(titleText, false, false);
				RectTransform rect = title.transform.parent.gameObject.GetRectTransform();

				rect.sizeDelta = new Vector2(titleLabel.GetTextComponent().preferredWidth + titlePadding, rect.sizeDelta.y);
			}
			else
			{
				title.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The button handlers below invoke these when they are set; the close action may default to
	/// the parent's CloseDialog.
	/// </summary>
	public System.Action m_closeButtonCallback;
	public System.Action m_backButtonCallback;


	public void OnCloseButtonClicked()
	{
		if (m_closeButtonCallback != null)
		{
			m_closeButtonCallback();
		}
	}

	public void OnBackbuttonClicked()
	{
		if (m_backButtonCallback != null)
		{
			m_backButtonCallback();
		}
	}


}

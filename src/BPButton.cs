/*
 * Extends a Unity Button with a hover cursor, a press sound, an optional click-on-press mode,
 * colored backgrounds and a disabled look. Normally OnClick is hooked to the Button's onClick.
 * With ClickOnMouseDown set, OnPointerDown instead records the pointer position and starts a short
 * timer, and its callback DelayMouseClick calls OnClick only if the pointer stayed close. Setting
 * state to Disabled caches the colors of the child graphics, sets their alpha to 0.5 and greys the
 * gradient. Setting it back to Normal restores the cached colors and the earlier background color.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Velrilix.Core;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BPButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public Button button {get; private set;}

    public enum KV
    {
        ButtonState,
    }
    
    public GradientImage gradientImage;
    public UnityEngine.UI.Image tabColor;
    public UnityEngine.UI.Image bgColor;
    public UnityEngine.UI.Outline outline;
    BPButtonColor.BPButtonColors oldBackgroundColor;
    BPButtonColor.BPButtonColors enabledBackgroundColor;
    public BPButtonColor.BPButtonColors backgroundColor;
    public BPDynamicImage buttonBackground;
    public BPDynamicImage buttonIcon;
    public BPText buttonTextObject;
    private string cursorDir = "Sprites/Mouse/pointer";
	private float buttonDelayTime = 0.08f;
	public UnityEngine.Sprite disabledSprite;

    [SerializeField]
	private string disabledSpritePath;

    public enum State
    {
        Normal,
        Disabled,
    }

    private State _state;
    private BPTimer mouseClickTimer;

    public State state
    {
        get {return _state;}
        // Assigning the current value does nothing; only a real change touches colors or
        // interactability.
        set 
        {
            if(_state != value)
            {
                _state = value;
                if(_state == State.Normal)
                {
                    GetComponent<Button>().interactable = true;
                    // graphicAlphas is not null here: state starts as Normal, so reaching Normal
                    // again needs an earlier switch to Disabled, and that switch builds the cache.
                    foreach(var graphic in graphicAlphas.Keys)
                    {
                        graphic.color = graphicAlphas[graphic];
                    }
                    if(gradientImage != null)
                    {
                        SetBackgroundColor(enabledBackgroundColor);
                    }
                }
                else if (_state == State.Disabled)
                {
                    // do this lazily, so if the contents of this button changes, make sure this can be dynamic
                    if(graphicAlphas == null)
                    {
                        // The cache is built once, on the first disable, from every child Graphic
                        // except the background image, so later disables reuse these original
                        // colors rather than the dimmed ones.
                        graphicAlphas = new Dictionary<Graphic, Color>();
                        var graphics = GetComponentsInChildren<Graphic>();
                        for(int i = 0; i < graphics.Length; i++)
                        {
                            if(buttonBackground != null && graphics[i] == buttonBackground.image)
                                continue;
                            graphicAlphas.Add(graphics[i], graphics[i].color);
                        }
                    }
                    foreach(var graphic in graphicAlphas.Keys)
                    {
                        var color = graphicAlphas[graphic];
                        // Alpha is set to 0.5 outright, not scaled, so a graphic with alpha 0.2
                        // becomes 0.5.
                        color.a = 0.5f;
                        graphic.color = color;
                    }
                    if(gradientImage != null)
                    {
                        enabledBackgroundColor = backgroundColor;
                        SetBackgroundColor(BPButtonColor.BPButtonColors.Grey);
                    }
                    GetComponent<Button>().interactable = false;
                    
                }
            }
        }
    }
    
    protected virtual void Awake()
    {
        if(button == null)
            button = this.gameObject.GetOrAddComponent<Button>();

        // This runs with the inspector value of ClickOnMouseDown, so a button not in press mode
        // gets OnClick attached to onClick here.
        SetClickOnMouseDown(ClickOnMouseDown);
        if (!string.IsNullOrEmpty(disabledSpritePath))
        {
            Debug.Log("Missing sprite asset for " + disabledSpritePath);
            if(null != BingoPop.Get() && null != BingoPop.Get().Resources)
            {
                BingoPop.Get().Resources.LoadSprite(disabledSpritePath, (success, dSprite) =>
                {
                    if (success)
                    {
                        // A fresh SpriteState replaces the whole struct, so only the disabled
                        // sprite is set and the highlighted and pressed sprites are left at their
                        // defaults.
                        button.spriteState = new SpriteState() { disabledSprite = dSprite };
                    }
                });
            }
        }
        
        if(useDefaultButtonSound && null != BingoPop.Get() && null != BingoPop.Get().Resources)
        {
        	// The default press sound loads asynchronously and replaces soundButtonPressed when
        	// the callback runs.
        	BingoPop.Get().Resources.LoadAudioClip("Audio/Menu/buttonPress1", (success, clip) =>
        	{
        		soundButtonPressed = clip;
        	});
        }
    }

	public void SetBackgroundColor(BPButtonColor.BPButtonColors newBackgroundColor)
	{
        // Passing the last applied color returns early without touching any graphic.
        if (oldBackgroundColor == newBackgroundColor)
            return;            

        backgroundColor = oldBackgroundColor = newBackgroundColor;
        // None is recorded as the current color but leaves every graphic as it was.
        if (backgroundColor != BPButtonColor.BPButtonColors.None)
        {
            // The palette entries are read by index: 0 for the top and the bg image, 1 for the
            // bottom and the tab image, 2 for the outline.
            Color[] newColor = BPButtonColor.GetColorByName(backgroundColor);
            if (gradientImage != null)
            {
                gradientImage.BottomLeft = gradientImage.BottomRight = newColor[1];
                gradientImage.TopLeft = gradientImage.TopRight = (Color32)newColor[0];
                // The top corners take color 0 with alpha forced to zero, so the gradient fades
                // from color 1 at the bottom to transparent at the top.
                gradientImage.TopLeft.a = 0;
                gradientImage.TopRight.a = 0;
                gradientImage.UpdateGradient();
            }

            if (bgColor != null)
            {
                bgColor.color = newColor[0];
            }
            if (tabColor != null)
            {
                tabColor.color = newColor[1];
            }
            if(outline != null)
            {
                outline.effectColor = newColor[2];
            }
        }
	}

    public bool useDefaultButtonSound = true;
    public AudioClip soundButtonPressed;
    public bool ClickOnMouseDown = false;

	public void SetClickOnMouseDown(bool clickOnMouseDown)
	{
        ClickOnMouseDown = clickOnMouseDown;
        // In press mode the onClick listener is removed, so OnClick isn't run both by the Button
        // and by the delay timer.
        if (!ClickOnMouseDown)
        {
            button.onClick.AddListener(OnClick);
        }
        else
        {
            button.onClick.RemoveListener(OnClick);
        }
	}

    public virtual void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{
        if (ClickOnMouseDown)
        {
            buttonDownPosition = Input.mousePosition;
            // The timer calls DelayMouseClick after buttonDelayTime (0.08 s) unless it is
            // cancelled first.
            mouseClickTimer = BPTimerController.PrepareTimer(buttonDelayTime, DelayMouseClick, 0f, "mouseClickTimer");
            if (mouseClickTimer != null)
                mouseClickTimer.StartTimer();
        }
    }

	public virtual void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
	{
        if (button.IsInteractable())
        {
            // The pointer cursor appears only over interactable buttons, while leaving a button
            // always resets it.
            BPCursor.SetCursor(cursorDir);
        }
    }
	public virtual void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
	{
		BPCursor.SetCursor(null);
    }

	public virtual void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
	{
		BPCursor.SetCursor(null);
        if (ClickOnMouseDown && mouseClickTimer != null)
        {
            // Cancels the pending timer and evaluates the click right away, using the position
            // recorded on press.
            mouseClickTimer.Cancel();
            DelayMouseClick();
        }
    }
    private Vector3 buttonDownPosition = Vector2.zero;
    public void DelayMouseClick()
    {
        float distance = Vector3.Distance(buttonDownPosition, Input.mousePosition);

        // The allowed drift is a fraction of screen height: on a screen 1080 pixels high it is
        // about 30.9 pixels, and a press that moved further than that is ignored.
        float maxClickDistance = 0.02864583f;

        float maxScreenClickDistance = Screen.height * maxClickDistance;

        if (distance < maxScreenClickDistance)
        {
            OnClick();
        }
    }

    public virtual void OnClick()
    {
        // A random sound from the assets matching randomSoundAtPath takes precedence over
        // soundButtonPressed; when no assets match, nothing plays.
        if(!string.IsNullOrEmpty(randomSoundAtPath) && null != BingoPop.Get() && null != BingoPop.Get().audioManager)
        {
            var paths = BingoPop.Get().Resources.GetAssetPathsMatching(randomSoundAtPath);
            if(paths.Count > 0)
                BingoPop.Get().audioManager.PlayRandomSound(paths, SoundCategory.SFX);
        }
        else if(soundButtonPressed != null && null != BingoPop.Get() && null != BingoPop.Get().audioManager)
        {
            BingoPop.Get().audioManager.PlaySound(soundButtonPressed, SoundCategory.SFX, null);
        }
    }

	public string randomSoundAtPath;
	private Dictionary<Graphic, Color> graphicAlphas;

	public void SetText(string text, bool localized = true)
	{
		if(buttonTextObject != null)
		{
			buttonTextObject.SetText(text, localized);
		}
	}

	public void SetIcon(string iconPath, bool autoResize = true)
	{
		if(buttonIcon != null && !string.IsNullOrEmpty(iconPath))
		{
			buttonIcon.SetBaseSprite(iconPath);
		}
	}

	public void SetBackground(string imagePath, bool isSliced = true)
	{
		// Reuses a BPDynamicImage on this object or adds one, then switches its image to sliced
		// before the sprite loads.
		buttonBackground = gameObject.GetComponent<BPDynamicImage>();
		if(!buttonBackground)
		{
			buttonBackground = gameObject.AddComponent<BPDynamicImage>();
		}
		if(isSliced)
		{
            buttonBackground.image.type = Image.Type.Sliced;
		}
		buttonBackground.SetBaseSprite(imagePath);
	}
}

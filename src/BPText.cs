/*
 * Wraps a Unity Text. It shows either a key resolved through LM.Text or a raw string, applies
 * BPColor palette colors to the text and to optional Outline and Shadow effects, and can pop the
 * scale when the text changes. Inspector palette colors are applied once in Awake. SetText stores
 * the string and refreshes immediately, Start refreshes once, and Update refreshes only while
 * bDirtyText is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;

[RequireComponent(typeof(Text))]
[AddComponentMenu("UI/BPText", 60)]
public class BPText : MonoBehaviour {

	/// <summary>
	/// Cached Text, filled lazily by GetTextComponent or UpdateText; both add one if the object
	/// lacks it.
	/// </summary>
	[HideInInspector]
	private Text		text	= null;

	public bool bounceTextOnUpdate;

	private VelrilixAnimChain 		chain 				= null;

	/// <summary>
	/// Last applied palette colors. The private setters return early when asked for the same value,
	/// and because these start at the enum's default member, requesting that member first is a
	/// no-op.
	/// </summary>
	private BPColor.BPColors	oldColor;
	private BPColor.BPColors	oldOutlineColor;
	private BPColor.BPColors	oldShadowColor;

	public bool					isLocalized			= true;
	/// <summary>
	/// UpdateText clears this flag, and Update calls UpdateText only while it is set.
	/// </summary>
	private bool                bDirtyText			= true;

	private string              oldTagString        = string.Empty;

	/// <summary>
	/// A localization key when isLocalized is true, otherwise the literal text shown.
	/// </summary>
	[SerializeField]
	private string              m_LocalizedTag;

	public BPColor.BPColors 	TextColor;



	/// BP Text Outline Components
	[Header("BP Text Outline")]
	public bool                 EnableTextOutline   = false;

	public BPColor.BPColors     OutlineColor        = BPColor.BPColors.Black;
	private Outline             TextOutline         = null;



	/// BP Text Shadow Components
	[Header("BP Text Shadow")]
	public bool                 EnableTextShadow    = false;

	public BPColor.BPColors     ShadowColor         = BPColor.BPColors.Black;
	private Shadow              TextShadow          = null;


	[Header("BP Text Animation")]
	// how much the object will pop when the text updates
	public Vector2              textScaleFactor     		= new Vector2(1.3f, 1.3f);
	// how fast the object will pop when the text updates
	public float 				durationOfAnimIntro 		= 0.3f;
	public VelrilixAnimEaseType 	easeOfAnimIntro 			= VelrilixAnimEaseType.BounceIn;
	public float 				durationOfAnimOutro 		= 0.3f;
	public VelrilixAnimEaseType 	easeOfAnimOutro 			= VelrilixAnimEaseType.BounceOut;

	/// <summary>
	/// Never returns null: it adds a Text if the object has none.
	/// </summary>
	public Text GetTextComponent() {
		if ( text == null ) {
			text = this.gameObject.GetComponent<Text>();
            if (text == null)
            {
                text = this.gameObject.AddComponent<Text>();
            }
		}
		return text;
	}

	public string TranslationKey
	{
		get { return localizedTag; }
	}

    public string localizedTag
    {
        get { return m_LocalizedTag; }
    }



	void Awake()
    {
		// Must run before SetColor(BPColors), which writes text.color without fetching the
		// component itself.
		GetTextComponent();
        SetColor(TextColor);
        if (EnableTextOutline) SetOutline(OutlineColor);
        if (EnableTextShadow) SetShadow(ShadowColor);
    }

	public void Start() 
    {
        UpdateText();
    }

    void OnDestroy() {
    }

    //sets the text component's base color
    public void SetColor(Color textColor)
    {
        GetTextComponent().color = textColor;
    }

    //sets the outline component's base color
    public void SetOutlineColor(Color outlineColor)
    {
        TextOutline = gameObject.GetOrAddComponent<Outline>();
        TextOutline.effectColor = outlineColor;
    }

    public void SetAlignment(TextAnchor newAlignment)
    {
        GetTextComponent().alignment = newAlignment;
    }

    /// <summary>
    /// The check uses Unity's overloaded equality, so calls on a destroyed component do nothing.
    /// Both flags are overwritten on every call, so a later call with defaults turns bouncing off.
    /// </summary>
    public void SetText(string newLocalizationTag, bool bNeedsLocalization= true, bool bounceTextOnUpdate = false)
    {
        if(this!=null)
        {
            isLocalized = bNeedsLocalization;
            this.bounceTextOnUpdate = bounceTextOnUpdate;
            m_LocalizedTag = newLocalizationTag;
            UpdateText();
        }
    }

    /// <summary>
    /// NoColorOverride records the choice but leaves text.color as it is.
    /// </summary>
    private void SetColor(BPColor.BPColors newColor)
    {
        if (oldColor == newColor) return;
        TextColor = newColor;
        oldColor = newColor;
        if (TextColor != BPColor.BPColors.NoColorOverride)
        {
            text.color = BPColor.GetColorByName(TextColor);
        }
    }

    private void SetOutline(BPColor.BPColors newColor)
    {
        if (oldOutlineColor == newColor) return;

        // Reuses an existing Outline or adds one, then tints it unless NoColorOverride is chosen.
        TextOutline = gameObject.GetOrAddComponent<Outline>();
        OutlineColor = newColor;
        oldOutlineColor = newColor;
        if (OutlineColor != BPColor.BPColors.NoColorOverride && TextOutline != null)
        {
            TextOutline.effectColor = BPColor.GetColorByName(OutlineColor);
        }

    }

    private void SetShadow(BPColor.BPColors newColor)
    {
        if (oldShadowColor == newColor) return;

        // Outline derives from Shadow, so GetComponents<Shadow> returns outlines too. The exact
        // type check skips them, and with several plain shadows the last one wins.
        Shadow[] tempShadows = gameObject.GetComponents<Shadow>();
        foreach (Shadow x in tempShadows)
        {
            if (x.GetType() == typeof(Shadow)) TextShadow = x;
        }

        if (TextShadow == null)
        {
            TextShadow = gameObject.AddComponent<Shadow>();
        }

        ShadowColor = newColor;
        oldShadowColor = newColor;
        if (ShadowColor != BPColor.BPColors.NoColorOverride && TextShadow != null)
        {
            TextShadow.effectColor = BPColor.GetColorByName(ShadowColor);
        }
    }

    private void ApplyBounceAnimation() {
		// A running bounce is skipped first because originalScale is read next; reading it
		// mid-bounce could make an enlarged scale the new baseline.
		if (chain != null && !chain.IsComplete ( ) ) {
			chain.SkipAnimation ( );
			chain = null;
		}
		FixBadAnimationCurves ( );
		Vector3 originalScale = text.gameObject.GetRectTransform().localScale;
		chain = new VelrilixAnimChain( 0f, 0f );
		VelrilixAnimTransform sizeUpAnim = VelrilixAnim.Get().GenerateScale (base.gameObject, originalScale, new Vector3 (originalScale.x * textScaleFactor.x, originalScale.y * textScaleFactor.y, 1f), durationOfAnimIntro, null, 0f, easeOfAnimIntro);
		VelrilixAnimTransform sizeNormalAnim = VelrilixAnim.Get().GenerateScale (base.gameObject, new Vector3 (originalScale.x * textScaleFactor.x, originalScale.y * textScaleFactor.y, 1f), new Vector3 (originalScale.x, originalScale.y, originalScale.z), durationOfAnimOutro, null, 0f, easeOfAnimOutro);
		
		chain.Append (sizeUpAnim);
		chain.Append (sizeNormalAnim);
		VelrilixAnim.Get ().AddAnimation (chain);
	}

	void FixBadAnimationCurves() {
		// Relies on enum order: any ease declared after BounceOut falls back to the bounce
		// defaults.
		if (easeOfAnimIntro > VelrilixAnimEaseType.BounceOut) {
			easeOfAnimIntro = VelrilixAnimEaseType.BounceIn;
		}
		if (easeOfAnimOutro > VelrilixAnimEaseType.BounceOut) {
			easeOfAnimOutro = VelrilixAnimEaseType.BounceOut;
		}
	}

    private void UpdateText()
    {
		if ( this.gameObject != null ) {
			bDirtyText = false;

			if ( text == null ) {
				text = this.gameObject.GetComponent<Text>();
                if (text == null)
                {
                    text = this.gameObject.AddComponent<Text>();
                }
			}

			if (isLocalized)
			{
				// In localized mode, a null or empty key leaves the current text unchanged.
				if ( m_LocalizedTag != null && m_LocalizedTag != string.Empty ) {
					text.text = LM.Text ( m_LocalizedTag );
					// A key with no translation is shown as the key itself in magenta, with a
					// logged warning.
					if ( string.IsNullOrEmpty ( text.text ) ) {
						Debug.Log ( "WARNING, Unlocalized text detected (" + m_LocalizedTag + ")", this );
						text.color = Color.magenta;
						text.text = m_LocalizedTag;
					}
				}
			}
			else
			{
				text.text = m_LocalizedTag;
			}

			// Bounces on every refresh while the flag is set, including the refresh from Start.
			if(bounceTextOnUpdate)
				ApplyBounceAnimation();

		}
    }

    // Update is called once per frame
    void Update()
    {
        if (bDirtyText == true)
        {
            UpdateText();
        }
    }
}

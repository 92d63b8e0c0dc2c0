/*
 * Editable text box drawn with IMGUI over the screen bounds of the sprite, optionally mirrored
 * into a TextMesh. Start stores the configured inputString as the translation key and clears it.
 * OnGUI then shows a gray placeholder, defaultString, until the field gets focus, and copies typed
 * text into inputString. Font size and padding scale each GUI pass with the parent's smaller lossy
 * scale. Update pushes the text and color into the TextMesh and fits it to the sprite width.
 */
using Velrilix.Library.Localization;
using UnityEngine;

[RequireComponent(typeof(GUIStyle))]
[RequireComponent(typeof(SpriteRenderer))]
public class TextArea2D : MonoBehaviour, ILocalizable
{
	public string inputString = string.Empty;
	public bool localizedInputString = false;

	private string textFieldString = string.Empty;
	public TextMesh textMesh;
	public GUIStyle boxStyle;
	private SpriteRenderer sprite;
	private string defaultString;
	TextSize textSize;
	int startingFontSize;
	string initialString;
	
	Vector2 startingPadding;
	
	void Start()
	{
		initialString = inputString;
		inputString = string.Empty;
		sprite = GetComponent<SpriteRenderer>();

		if (textMesh != null)
		{
			textSize = new TextSize(textMesh);
		}
		
		// The base font size and padding are captured once so that OnGUI scales from the originals
		// rather than compounding its own changes.
		startingFontSize = boxStyle.fontSize;
		startingPadding = new Vector2(boxStyle.padding.left, boxStyle.padding.top);

		if (null != BingoPop.Get())
		{
			BingoPop.Get().m_localization.AddListener(this);
			UpdateTranslation(BingoPop.Get().m_localization.GetTextTranslation(initialString));
		}
		else
		{
			// Without the game singleton the placeholder is the raw initial string and no
			// localization listener is added.
			defaultString = initialString;
		}
	}

	public string TranslationKey
	{
		get { return initialString; }
	}

	public void UpdateTranslation(object data)
	{
		// When localization is off, the placeholder stays the initial string and the translation
		// is ignored. When it is on, data that is not a string gives a null placeholder.
		if (localizedInputString)
		{
			string newString = data as string;
			defaultString = newString;
		}
		else
		{
			defaultString = initialString;
		}
	}

	void OnDestroy()
	{
		if (BingoPop.Get() != null)
		{
			BingoPop.Get().m_localization.RemoveListener(this);
		}
	}

	void Update()
	{
		if (textMesh != null)
		{
			textMesh.text = textFieldString;
			// The color comes from boxStyle, which OnGUI sets to gray while input is empty and to
			// black otherwise.
			textMesh.color = boxStyle.normal.textColor;
			textSize.FitToWidth(sprite.bounds.size.x);
		}
	}
	
	void OnGUI()
	{
		// The field is drawn and edited only while this object is in front of every overlay.
		if (!BingoPop.Get().overlayManager.IsObjectInFrontOfAllOverlays(gameObject))
		{
			return;
		}

		
		if (textMesh != null)
		{
			// With a TextMesh, the IMGUI field is drawn transparent so only the mesh text is seen,
			// while the field still takes input and focus.
			GUI.color = Color.clear;
		}
		
		if (inputString == string.Empty)
		{
			boxStyle.normal.textColor = Color.gray;
		}
		else
		{
			boxStyle.normal.textColor = Color.black;
		}
		
		// Example: a parent lossy scale of (0.5, 0.8) with a base font of 20 gives a size of 10,
		// and the padding is halved.
		float smallestScale = Mathf.Min(transform.parent.lossyScale.x, transform.parent.lossyScale.y);

		boxStyle.fontSize = (int)(startingFontSize * smallestScale);
		boxStyle.padding.left = (int)(startingPadding.x * smallestScale);
		boxStyle.padding.top = (int)(startingPadding.y * smallestScale);
		
		GUI.depth = 0;
		
		GUI.skin.settings.cursorColor = Color.black;
		
		GUI.SetNextControlName(boxStyle.name);
		
		// Input is capped at 500 characters. The control name set just above lets the focus check
		// below find this field.
		textFieldString = GUI.TextArea(BoundsToScreenRect(sprite.bounds), textFieldString, 500, boxStyle);
		if (GUI.GetNameOfFocusedControl() == boxStyle.name)
		{
			// On focus the placeholder is cleared so typing starts empty. This happens only while
			// nothing has been typed yet, so real text that matches the placeholder is also
			// cleared.
			if (inputString == string.Empty && textFieldString == defaultString)
			{
				textFieldString = string.Empty;
			}

			inputString = textFieldString;
		}
		else if (inputString == string.Empty)
		{
			// When the field is unfocused and empty, the placeholder is shown again.
			textFieldString = defaultString;
		}
	}
	
	public Rect BoundsToScreenRect(Bounds bounds)
	{
		// Get mesh origin and farthest extent (this works best with simple convex meshes)
		Vector3 origin = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, 0));
		// Screen points count y from the bottom and GUI rects count it from the top, so the rect
		// flips the top edge. Its height is top minus bottom in screen points.
		Vector3 extent = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, 0));
		
		// Create rect in screen space and return - does not account for camera perspective
		return new Rect(origin.x, Screen.height - origin.y, extent.x - origin.x, origin.y - extent.y);
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's UI button: a Button with a label, an icon and a coloured background (gradient,
/// tab and outline take the colours of BPButtonColor).
/// </summary>
public class BPUIButton : Button
{
	public BPText text;
	public Image icon;
	public GradientImage gradientImage;
	public Image tabColor;
	public Outline outline;
	public BPButtonColor.BPButtonColors backgroundColor = BPButtonColor.BPButtonColors.None;

	/// <summary>
	/// Enables the button in the given colour, or disables it in grey.
	/// </summary>
	public void SetState(bool enabled, BPButtonColor.BPButtonColors enabledColor)
	{
		interactable = enabled;
		SetBackgroundColor(enabled ? enabledColor : BPButtonColor.BPButtonColors.Grey);
	}

	public void SetBackgroundColor(BPButtonColor.BPButtonColors color)
	{
		backgroundColor = color;
		Color[] colors = BPButtonColor.GetColorByName(color);
		if (colors == null)
		{
			return;
		}
		// Index 0 is the top colour, 1 the bottom/tab colour, 2 the outline colour.
		if (gradientImage != null)
		{
			gradientImage.BottomLeft = gradientImage.BottomRight = colors[1];
			gradientImage.TopLeft = gradientImage.TopRight = colors[0];
			gradientImage.UpdateGradient();
		}
		if (tabColor != null)
		{
			tabColor.color = colors[1];
		}
		if (outline != null)
		{
			outline.effectColor = colors[2];
		}
	}

	public void SetText(string newText, bool localized = true, bool bounce = false)
	{
		if (text != null)
		{
			text.SetText(newText, localized, bounce);
		}
	}

	/// <summary>
	/// Loads the sprite at the path into the icon.
	/// </summary>
	public void SetIcon(string spritePath)
	{
		if (icon == null || string.IsNullOrEmpty(spritePath))
		{
			return;
		}
		icon.sprite = Resources.Load<Sprite>(spritePath);
	}

	/// <summary>
	/// Clicks the button from code, as a tap would.
	/// </summary>
	public void ClickButton()
	{
		if (IsInteractable())
		{
			onClick.Invoke();
		}
	}
}

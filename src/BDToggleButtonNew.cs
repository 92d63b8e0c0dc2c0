/*
 * Base class for two-state buttons styled by color. Subclasses read and write the setting, a click
 * flips it, and StyleButton applies the on or off background color and icon sprite, both at Start
 * and after each click.
 */
using Bingo.ReferenceData;
using UnityEngine;
using UnityEngine.UI;

public abstract class BDToggleButtonNew : ButtonDelegate
{
    public BPButtonColor.BPButtonColors backgroundOnColor;
    public BPButtonColor.BPButtonColors backgroundOffColor;

    public Sprite iconOnSprite;
    public Sprite iconOffSprite;

    abstract protected void SetButtonValue(bool value);

    abstract protected bool GetButtonValue();

    protected virtual void Start()
    {
        StyleButton();
    }

    public override void OnClick()
    {
        base.OnClick();

        SetButtonValue(!GetButtonValue());
        StyleButton();
    }

    public void StyleButton()
    {
        if (GetButtonValue())
        {
            uiButton.SetBackgroundColor(backgroundOnColor);

            // An unassigned sprite keeps the icon's current sprite, while the background color is
            // set in both states.
            if (iconOnSprite != null)
            {
                uiButton.icon.sprite = iconOnSprite;
            }
        }
        else
        {
            uiButton.SetBackgroundColor(backgroundOffColor);
            
            if (iconOffSprite != null)
            {
                uiButton.icon.sprite = iconOffSprite;
            }
        }
    }

}

/*
 * Single cell of the icon picker: Setup stores the icon path and selection callback, loads the
 * sprite asynchronously and hides the locked overlay. OnClick hands the stored path back to the
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClubIconCellView : MonoBehaviour
{
    public Image image;
    public GameObject lockedVisuals;

    private Action<string> selectionCallback;
    private string iconPath;

    public void Setup(string icon, Action<string> onSelectCallback)
    {
        selectionCallback = onSelectCallback;
        iconPath = icon;

        if (string.IsNullOrEmpty(iconPath) == false)
        {
            BingoPop.Get().Resources.LoadSprite(iconPath, (success, sprite) =>
            {
                // just ignore the image if it fails
                if (success == true && sprite != null)
                {
                    if (image != null)
                    {
                        image.sprite = sprite;
                    }
                }
            });
        }

        lockedVisuals.SetActive(false);
    }

    public void OnClick()
    {
        // Setup must have run first so that the callback and path are set.
        selectionCallback(iconPath);
    }
}

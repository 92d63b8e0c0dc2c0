/*
 * Base icon for a reward tier line: loads the sprite at spritePath asynchronously and puts it on
 * icon when the load succeeds and icon is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class TierLineIconView : MonoBehaviour
{
    public Image icon;
    public virtual void Initialize(string spritePath, TutorialController tutorialController)
    {
        BingoPop.Get().Resources.LoadSprite(spritePath, delegate (bool success, Sprite sprite)
        {
            if (success && null != this.icon)
            {
                this.icon.sprite = sprite;
            }
        }, false);
    }
}

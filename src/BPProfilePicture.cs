/*
 * Shows a profile picture in a UI layout, replacing the picture object each time a sprite arrives
 * from a resource path, a dynamic-resolution image or a downloaded Facebook profile image. Each
 * swap removes the current picture, either at once or after a fade. It then builds the replacement
 * in PrepareSpriteObject, assigns the sprite and, if animated, fades the new picture in to
 * profileColor. profilePicture starts as templatePicture in Awake, so the template is the first
 * thing hidden. SetFacebookId defers the download to OnEnable while the object is inactive in the
 * hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class BPProfilePicture : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of both the fade-out of the old picture and the fade-in of the new one.
    /// </summary>
    private const float AnimationDuration = 0.2f;

    /// <summary>
    /// Layout source and first picture shown; its parent, scale, anchors and offsets are copied
    /// onto every replacement, so it stays in the hierarchy even while hidden.
    /// </summary>
    public GameObject templatePicture;
    /// <summary>
    /// When assigned, this one object is reused as every replacement instead of cloning the
    /// template.
    /// </summary>
    public GameObject animatedPicture;
    public Vector2 templateSize;
    public float templatePixelsPerUnit;

    /// <summary>
    /// Last id given to SetFacebookId; while null, OnEnable starts no download.
    /// </summary>
    private string facebookId = null;
    /// <summary>
    /// Set when SetFacebookId runs while inactive, cleared by DownloadFacebookPicture as soon as it
    /// issues a request.
    /// </summary>
    private bool downloadPictureOnEnable;
    private Color _profileColor = Color.white;

    /// <summary>
    /// Picture currently on screen: the template until the first swap, then whatever
    /// PrepareSpriteObject returned, which is null when neither template nor animated picture
    /// exists.
    /// </summary>
    public GameObject profilePicture
    {
        get;
        private set;
    }

    public Color profileColor
    {
        get
        {
            return _profileColor;
        }

        // Also tints the current picture immediately, so profilePicture must carry a
        // BPDynamicImage.
        set
        {
            _profileColor = value;
            profilePicture.GetComponent<BPDynamicImage>().image.color = value;
        }
    }

    private void Awake()
    {
        // Set before any swap so the first RemoveOldPicture only deactivates the template and
        // never destroys it.
        profilePicture = templatePicture;
    }

    private void OnEnable()
    {
        if (downloadPictureOnEnable && facebookId != null)
        {
            DownloadFacebookPicture(facebookId);
        }
    }

    /// <summary>
    /// With dynamicResolution the swap is synchronous and BPDynamicImage receives the path.
    /// Otherwise the sprite loads asynchronously and the swap happens in the callback through the
    /// Sprite overload, so the old picture stays until then and nothing changes if loading yields
    /// null.
    /// </summary>
    public void SetSprite(string spritePath, bool animated = false, bool dynamicResolution = false, bool refreshDynamicResolutionData = false)
    {
        if (dynamicResolution)
        {
            RemoveOldPicture(animated);
            profilePicture = PrepareSpriteObject();

            if (profilePicture != null)
            {
                profilePicture.GetComponent<BPDynamicImage>().SetBaseSprite(spritePath);
            }

            // When animated, ShowNewPicture dereferences profilePicture, so this path relies on
            // PrepareSpriteObject having found an object.
            ShowNewPicture(animated);
        }
        else
        {
            BingoPop.Get().Resources.LoadSprite(spritePath, (bool success, Sprite sprite) =>
            {
                if (sprite != null)
                {
                    SetSprite(sprite, animated);
                }
            }, false);
        }
    }

    public void SetSprite(Sprite sprite, bool animated = false)
    {
        RemoveOldPicture(animated);
        profilePicture = PrepareSpriteObject();

        if (profilePicture != null)
        {
            profilePicture.GetComponent<Image>().sprite = sprite;
        }

        ShowNewPicture(animated);
    }

    /// <summary>
    /// forced defaults to true, so the same id downloads again; with forced false, repeating the
    /// current id does nothing. Example: id "a" then "a" with forced false issues one download.
    /// </summary>
    public void SetFacebookId(string facebookId, bool forced = true)
    {
        if (this.facebookId != facebookId || forced)
        {
            this.facebookId = facebookId;

            if (gameObject.activeInHierarchy)
            {
                DownloadFacebookPicture(this.facebookId);
            }
            else
            {
                downloadPictureOnEnable = true;
            }
        }
    }

    /// <summary>
    /// Without animation the template is only deactivated so it can be cloned again,
    /// animatedPicture is left alone because PrepareSpriteObject reuses it, and any other clone is
    /// destroyed. With animation the old object fades to clear and is hidden or destroyed when the
    /// fade ends, overlapping the new picture's fade-in.
    /// </summary>
    private void RemoveOldPicture(bool animated)
    {
        if (!animated)
        {
            if (profilePicture == templatePicture)
            {
                if (templatePicture) templatePicture.SetActive(false);
            }
            else if (profilePicture != animatedPicture)
            {
                NotifyAndDestroy.Object(profilePicture);
            }
        }
        else
        {
            if (profilePicture != null)
            {
                // Captured locally because the caller reassigns profilePicture right after this
                // returns, long before the fade callback runs.
                GameObject oldPicture = profilePicture;
                var dynamicImage = oldPicture.GetComponent<BPDynamicImage>();

                if (dynamicImage != null)
                {
                    Velrilix.Library.Animation.VelrilixAnim.Get().ChangeColor(dynamicImage.image, Color.clear, AnimationDuration, () =>
                    {
                        if (oldPicture == templatePicture)
                        {
                            templatePicture.SetActive(false);
                        }
                        else
                        {
                            NotifyAndDestroy.Object(oldPicture);
                        }
                    });
                }
                else
                {
                    // Without a BPDynamicImage the old picture is neither faded nor removed and
                    // stays visible.
                    Debug.Log("Couldn't find BPDynamicImage on profilePicture reference. [" + facebookId + "]");
                }
            }
        }
    }

    private void ShowNewPicture(bool animated)
    {
        if (animated)
        {
            // Starts fully transparent so the tween runs from clear to profileColor.
            profilePicture.GetComponent<BPDynamicImage>().image.color = Color.clear;
            Velrilix.Library.Animation.VelrilixAnim.Get().ChangeColor(profilePicture.GetComponent<BPDynamicImage>().image, profileColor, AnimationDuration);
        }
    }

    private GameObject PrepareSpriteObject()
    {
        if (animatedPicture != null)
        {
            animatedPicture.name = "_profilePicture";

            // Placed under the template's parent as first sibling, so it draws behind the other
            // siblings.
            animatedPicture.GetRectTransform().SetParent(templatePicture.transform.parent);
            animatedPicture.GetRectTransform().SetAsFirstSibling();

            // We can use parent's scale since templatePicture transform hasn't been animated.
            animatedPicture.GetRectTransform().localScale = templatePicture.GetRectTransform().localScale;

            // We can use these values since they are layout properties that aren't animated, or updated by the popup UI
            animatedPicture.GetRectTransform().anchorMax = templatePicture.GetRectTransform().anchorMax;
            animatedPicture.GetRectTransform().anchorMin = templatePicture.GetRectTransform().anchorMin;
            animatedPicture.GetRectTransform().offsetMax = templatePicture.GetRectTransform().offsetMax;
            animatedPicture.GetRectTransform().offsetMin = templatePicture.GetRectTransform().offsetMin;

            animatedPicture.SetActive(true);

            return animatedPicture;
        }
        else if (templatePicture)
        {
            // The clone carries the template's components, including the Image and BPDynamicImage
            // that callers set.
            GameObject go = Instantiate(templatePicture);
            go.name = "_profilePicture";

            go.GetRectTransform().SetParent(templatePicture.transform.parent);
            go.GetRectTransform().SetAsFirstSibling();

            go.GetRectTransform().localScale = templatePicture.GetRectTransform().localScale;

            // We can use these values since they are layout properties that aren't animated, or updated by the popup UI
            go.GetRectTransform().anchorMax = templatePicture.GetRectTransform().anchorMax;
            go.GetRectTransform().anchorMin = templatePicture.GetRectTransform().anchorMin;
            go.GetRectTransform().offsetMax = templatePicture.GetRectTransform().offsetMax;
            go.GetRectTransform().offsetMin = templatePicture.GetRectTransform().offsetMin;

            go.SetActive(true);
            return go;
        }

        return null;
    }

    private void DownloadFacebookPicture(string facebookId)
    {
        BingoPop.Get().facebookGraph.DownloadFacebookProfileImage(facebookId, (bool success, Sprite sprite) =>
        {
            // A failed or empty download leaves the current picture; a success swaps without
            // animation.
            if (success && sprite != null)
            {
                sprite.name = "facebook sprite";
                SetSprite(sprite, false);
            }
        });

        // Cleared when the request is issued, not on completion, so a failed download is not
        // retried on the next enable.
        downloadPictureOnEnable = false;
    }
}

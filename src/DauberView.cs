/*
 * Shows one dauber image from a DauberStyle: Setup stores the style and loads its standard sprite,
 * Show activates the view with an optional elastic pop-in, and Hide deactivates it.
 */
using Velrilix.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

public class DauberView : MonoBehaviour
{
    public static string DauberViewPrefab = "Prefabs/Daubs/dauberView";

    public Image dauberSprite;

    private DauberStyle m_dauberStyle;

    public virtual void Show(bool useAnimation)
    {
        gameObject.SetActive(true);
        if (useAnimation)
        {
            VelrilixAnim.Get().Scale(gameObject, Vector3.one * 1E-3f, Vector3.one, 1.0f, null, 0.0f, Velrilix.Library.Animation.VelrilixAnimEaseType.EaseOutElastic);
        }
    }

    public void Hide()
    {
        gameObject.SetActive( false );
    }

    public string GetPowerupSpritePath()
    {
        // This works only after Setup has run, because until then the style is null.
        return m_dauberStyle.GetPowerupImagePath();
    }

    public virtual void Setup(DauberStyle style, System.Action onSetupComplete = null)
    {
        m_dauberStyle = style;
        SetSprite(m_dauberStyle.GetStandardImagePath(), onSetupComplete);
    }

    private void SetSprite(string spritePath, System.Action imageLoaded)
    {
        if (BingoPop.Get() != null)
        {
            // The completion runs whether or not loading succeeded, and on failure the old sprite
            // stays.
            BingoPop.Get().Resources.LoadSprite(spritePath, (success, sprite) =>
            {
                if (success) dauberSprite.sprite = sprite;
                if (imageLoaded != null) imageLoaded();
            });
        }
        else
        {
            // With no game instance nothing is loaded, but the completion still runs.
            if (imageLoaded != null) imageLoaded();
        }
    }
}

/*
 * A language toggle button. It counts as on when the localization's current culture code equals
 * languageCode. Clicking it switches the app to that language, reloads user data, downloads the
 * culture and reports census info. It then sets the background to the on or off color.
 */
using UnityEngine;

public class BDLanguageSelect : MonoBehaviour
{
    public BPUIButton button;
    public BPButtonColor.BPButtonColors backgroundOnColor;
    public BPButtonColor.BPButtonColors backgroundOffColor;

    public string languageCode;

    public string TranslationKey
    {
        get
        {
            return null;
        }
    }

    protected void Start()
    {
        StyleButton();
    }

    /// <summary>
    /// Whatever value is passed, this selects this button's own language, so clicking an
    /// already-selected language applies it again.
    /// </summary>
    protected void SetButtonValue(bool value)
    {
        BingoPop.Get().m_localization.SetCurrentLanguage(BingoPop.Get().m_localization.GetLanguageFromCode(languageCode));
        BingoPop.Get().ReloadUserData();
        BPLocalization.DownloadCulture(languageCode);
        BingoPop.Get().userController.ReportCensusInfo();
    }

    protected bool GetButtonValue()
    {
        return (BingoPop.Get().m_localization.GetCultureCode() == languageCode);
    }

    public void OnClick()
    {
        SetButtonValue(!GetButtonValue());
        // Restyled after the switch so the color reflects the new culture code. Only this button
        // is restyled here.
        StyleButton();
    }

    public void StyleButton()
    {
        if (GetButtonValue())
        {
            button.SetBackgroundColor(backgroundOnColor);
        }
        else
        {
            button.SetBackgroundColor(backgroundOffColor);
        }
    }
}

/*
 * Plays a three-phase glow on a cell: fade in, hold, then fade out. Setup must be called first,
 * because it stores the images' authored colors as fade targets and makes both images clear. The
 * phases are fixed fractions of the given duration: with a duration of 1 s, the glow fades in over
 * 0.2 s, holds for 0.1 s and fades out over 0.7 s. Both objects are then deactivated.
 */
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.Animation;

public class CellBingoHighlight : MonoBehaviour
{
    public UnityEngine.UI.Image m_BorderGlow;
    public UnityEngine.UI.Image m_WhiteFade;
    Color m_targetFade;
    Color m_targetBorder;
    float m_fadeDuration;

    float m_leadInAmount = 0.2f;
    float m_waitAmount = 0.1f;
    float m_leadOutAmount = 0.7f;
    Color clearColor = new Color(1, 1, 1, 0);

    public void Setup()
    {
        m_targetFade = m_WhiteFade.color;
        m_targetBorder = m_BorderGlow.color;
        m_WhiteFade.color = clearColor;
        m_BorderGlow.color = clearColor;
    }

    public void AnimateBingoGlow(float _duration)
    {
        m_fadeDuration = _duration;

        this.m_BorderGlow.gameObject.SetActive(true);
        this.m_WhiteFade.gameObject.SetActive(true);

        // Starting from clear means a repeated call fades in again, even if a previous glow is
        // still showing.
        this.m_BorderGlow.color = clearColor;
        this.m_WhiteFade.color = clearColor;

        VelrilixAnim.Get().ChangeColor(m_BorderGlow, m_targetBorder, m_fadeDuration * m_leadInAmount);
        VelrilixAnim.Get().ChangeColor(m_WhiteFade, m_targetFade, m_fadeDuration * m_leadInAmount, WaitForAMoment);
    }

    void WaitForAMoment()
    {
        // Timer and animation callbacks can arrive after the images are destroyed, so each one
        // checks for null before using them.
        if (m_BorderGlow != null)
            VelrilixTimer.SetTimeout(m_fadeDuration * m_waitAmount, FadeEverythingOut);
    }

    void FadeEverythingOut()
    {
        if (m_BorderGlow != null)
            VelrilixAnim.Get().ChangeColor(m_BorderGlow, clearColor, m_fadeDuration * m_leadOutAmount);
        if (m_WhiteFade != null)
            VelrilixAnim.Get().ChangeColor(m_WhiteFade, clearColor, m_fadeDuration * m_leadOutAmount, turnOffObjects);
    }

    void turnOffObjects()
    {
        if (m_BorderGlow != null)
            this.m_BorderGlow.gameObject.SetActive(false);
        if (m_WhiteFade != null)
            this.m_WhiteFade.gameObject.SetActive(false);
    }
}

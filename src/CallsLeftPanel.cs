/*
 * Pulses two glow images on a panel until told to stop. Configure must run first, since it hides
 * both images and records their set colors as the peak colors. TriggerGlowEffect shows both images
 * and starts two self-rescheduling loops, each fading its image in from clear over 0.45 seconds
 * and back out over 1 second, then queuing itself again 1.5 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;
using Velrilix.Core;

public class CallsLeftPanel : MonoBehaviour 
{
    public Image m_Overlay;
    public Image m_OuterGlow;

    Color endColorOverlay;
    Color endColorOuterGlow;

    bool runAnim = true;

    public CallsLeftPanel() : base()
    {
        
    }

    public void Configure()
    {
        m_Overlay.gameObject.SetActive(false);
        m_OuterGlow.gameObject.SetActive(false);

        endColorOverlay = m_Overlay.color;
        endColorOuterGlow = m_OuterGlow.color;
    }

    public void TriggerGlowEffect()
    {
        m_Overlay.gameObject.SetActive(true);
        m_OuterGlow.gameObject.SetActive(true);
        runAnim = true;

        OverlayGlow();
        OuterGlow();
    }

    public void StopGlow()
    {
        // This only stops new pulses from being queued; a pulse already running plays out, and the
        // images stay active.
        runAnim = false;
    }

    void OverlayGlow()
    {
        if (runAnim)
        {
            VelrilixAnimImage imageStart = VelrilixAnim.Get().GenerateChangeColor(m_Overlay, Color.clear, endColorOverlay, 0.45f);
            VelrilixAnimChain chain = new VelrilixAnimChain();
            VelrilixAnimImage imageEnd = VelrilixAnim.Get().GenerateChangeColor(m_Overlay, endColorOverlay, Color.clear, 1f);
            chain.Append(imageStart);
            chain.Append(imageEnd);
            VelrilixAnim.Get().AddAnimation(chain);

            // The 1.5-second period leaves 0.05 seconds after each 1.45-second pulse before the
            // next one begins.
            VelrilixTimer.SetTimeout(1.5f, OverlayGlow);
        }
    }

    void OuterGlow()
    {
        if (runAnim)
        {
            VelrilixAnimImage imageStart = VelrilixAnim.Get().GenerateChangeColor(m_OuterGlow, Color.clear, endColorOuterGlow, 0.45f);
            VelrilixAnimChain chain = new VelrilixAnimChain();
            VelrilixAnimImage imageEnd = VelrilixAnim.Get().GenerateChangeColor(m_OuterGlow, endColorOuterGlow, Color.clear, 1f);
            chain.Append(imageStart);
            chain.Append(imageEnd);
            VelrilixAnim.Get().AddAnimation(chain);

            VelrilixTimer.SetTimeout(1.5f, OuterGlow);
        }
    }
}

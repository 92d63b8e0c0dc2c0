/*
 * Flips between a select button and a confirm button. It first collapses this object toward a
 * point below and to the side, then swaps which button is active while the object is flat, then
 * restores it to the origin at full scale. Flip gives each half the same duration and delays the
 * in-animation by that half, so the two run one after the other. Awake records the select button's
 * height as the distance scale and starts with only the select button active. Both animations move
 * and scale this component's own gameObject, not the buttons.
 */
using UnityEngine;
using Velrilix.Library.Animation;

public class ButtonFlipper : MonoBehaviour
{
    public enum Event
    {
        Select,
        Deselect,
    }

    /// <summary>
    /// Fraction of backgroundRadius used for the sideways offset and the horizontal shrink.
    /// </summary>
    private const float AnimationOffsetRatioX = 0.2f;
    public BPButton selectButton;
    public BPButton confirmButton;

    /// <summary>
    /// Height of the select button's rect, read once in Awake.
    /// </summary>
    protected float backgroundRadius;
    protected const float AnimationAlpha = 0.2f;

    #region MonoBehaviour

    private void Awake()
    {
        backgroundRadius = selectButton.GetRectTransform().rect.height;

        selectButton.gameObject.SetActive(true);
        confirmButton.gameObject.SetActive(false);
    }

    #endregion

    #region Animations

    public void Select()
    {
        // Total 0.5 s: 0.25 s collapse, then 0.25 s restore starting at 0.25 s.
        Flip(0.5f, selectButton, confirmButton);
    }

    public void Deselect()
    {
        Flip(0.5f, confirmButton, selectButton);
    }

    public void Flip(float duration, BPButton buttonToHide, BPButton buttonToShow)
    {
        AnimateOut(buttonToHide, buttonToShow, duration / 2f, 0f);
        AnimateIn(buttonToShow, duration / 2f, duration / 2f);
    }

    public virtual void AnimateIn(BPButton button, float duration, float delay = 0)
    {
        // Always returns to local position zero and scale one, so that is where the object must
        // rest between flips.
        VelrilixAnim.Get().Translate(gameObject, (Vector2)gameObject.transform.localPosition, Vector3.zero, 
                                                duration, null, delay, VelrilixAnimEaseType.EaseOutQuad);

        VelrilixAnim.Get().Scale(gameObject, gameObject.transform.localScale, new Vector3(1f, 1f, 1f), 
                                            duration, null, delay, VelrilixAnimEaseType.EaseOutQuad);
    }

    public virtual void AnimateOut(BPButton buttonToHide, BPButton buttonToShow, float duration, float delay = 0)
    {

        // Target position is (0.2·r, −r/2); with r = 100 that is (20, −50).
        VelrilixAnim.Get().Translate(gameObject, (Vector2)gameObject.transform.localPosition, new Vector3(backgroundRadius * AnimationOffsetRatioX, -backgroundRadius / 2, 0), 
                                                duration, null, 0f, VelrilixAnimEaseType.EaseInQuad);

        // X scale shrinks by twice the sideways offset relative to the hidden button's renderer
        // width, e.g. r = 100 and width 400 give 1 − 40/400 = 0.9; Y collapses to 1e-05.
        // buttonToHide needs a Renderer.
        VelrilixAnim.Get().Scale(gameObject, gameObject.transform.localScale, new Vector3(1 - 2 * backgroundRadius * AnimationOffsetRatioX / buttonToHide.GetComponent<Renderer>().bounds.size.x, 1e-05f, 1f), 
                                                duration, () =>
                                                {
                                                    // Swap runs in the completion callback, when the
                                                    // object is flattened.
                                                    buttonToHide.gameObject.SetActive(false);
                                                    buttonToShow.gameObject.SetActive(true);
                                                }, delay, VelrilixAnimEaseType.EaseInQuad);
    }

    #endregion
}

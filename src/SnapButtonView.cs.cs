/*
 * Keeps a snap button's arrow and interactivity in step with card snapping, and flashes the arrow
 * as a hint. `SnapStarted` disables the button, and `SnapComplete` enables it and turns the arrow
 * to 180 or 0 degrees. When hints are on, `Update` checks which group of cards has a highlighted
 * cell. It starts a flash when a highlight is in group one with the arrow at 180, or in group two
 * with the arrow at 0. A flash cycle fades the arrow out, waits, fades it in, waits 0.4 seconds
 * and calls `StartFlash` again, which repeats while `shouldFlash` stays set.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;
using Velrilix.Core;

public class SnapButtonView : MonoBehaviour
{
    public Button SnapButton;

    /// <summary>
    /// Cached in `Start`, which Unity runs before the first `Update` that reads it.
    /// </summary>
    private RectTransform m_transform;

    [SerializeField]
    public Image m_arrowImage;
    public BingoPopGame.CardLayoutController CardController;

    private bool shouldFlash;
    private bool isSnapping;
    private bool isFlashing;

    private float m_waitTime = 0.25f;
    

    public void Start()
    {
        m_transform = gameObject.GetRectTransform();
    }

    public void SnapStarted()
    {
        isSnapping = true;
        DisableSnapButton();
    }

    public void SnapComplete(float _val)
    {
        EnableSnapButton();

        // For example, a value of 0.3 turns the arrow to 180 degrees and 0.7 turns it to 0.
        if(_val < 0.5f)
        {
            SnapButtonPointUp();
        }
        else
        {
            SnapButtonPointDown();
        }

        isSnapping = false;
        
    }

    void DisableSnapButton()
    {
        SnapButton.interactable = false;
    }

    void EnableSnapButton()
    {
        SnapButton.interactable = true;
    }

    void SnapButtonPointUp()
    {
        Vector3 rotation = m_transform.localEulerAngles;
        rotation.z = 180f;
        m_transform.localEulerAngles = rotation;
    }

    void SnapButtonPointDown()
    {
        Vector3 rotation = m_transform.localEulerAngles;
        rotation.z = 0f;
        m_transform.localEulerAngles = rotation;
    }

    public void StartFlash()
    {
        if (m_arrowImage != null)
        {
            // Requiring a fully white arrow and no running cycle keeps two fade chains from
            // overlapping; once `shouldFlash` is cleared, the next scheduled call ends the loop
            // with the arrow white.
            if (shouldFlash && m_arrowImage.color == Color.white && !isFlashing)
            {
                isFlashing = true;
                VelrilixAnim.Get().ChangeColor(m_arrowImage, Color.clear, m_waitTime, WaitForAMoment);
            }
        }
    }

    void WaitForAMoment()
    {
        VelrilixTimer.SetTimeout(m_waitTime, FadeIn);
    }

    void FadeIn()
    {
        VelrilixAnim.Get().ChangeColor(m_arrowImage, Color.white, m_waitTime, DoItAgain);
    }

    void DoItAgain()
    {
        VelrilixTimer.SetTimeout(0.4f, StartFlash);
        // Clearing the flag here lets the `StartFlash` scheduled 0.4 seconds later pass its guard
        // and begin the next cycle.
        isFlashing = false;
    }

    void Update()
    {
        if (BingoPop.Get().m_CurrentGameConfig.m_hintsEnabled)
        {
            bool cardOneHighlighted = false;
            bool cardTwoHighlighted = false;

            foreach (var c in CardController.BingoCards)
            {
                if (c.hasHighlightedCell())
                {
                    // Cards with index 0 or 1 count as group one and every other index as group
                    // two.
                    if (c.m_cardIndex < 2)
                        cardOneHighlighted = true;
                    else
                        cardTwoHighlighted = true;
                }
            }

            // These compares use exactly the two angles that `SnapButtonPointUp` and
            // `SnapButtonPointDown` write.
            if ((cardOneHighlighted && m_transform.localEulerAngles.z == 180f) || (cardTwoHighlighted && m_transform.localEulerAngles.z == 0f))
            {
                if (!shouldFlash && !isSnapping)
                {
                    shouldFlash = true;
                    StartFlash();
                    // Returning skips the clearing check below for this frame.
                    return;
                }
            }

            // This is the reverse of the flash condition above; clearing `shouldFlash` lets the
            // running cycle stop at its next `StartFlash`, and lets a later match start a new one.
            // Neither change happens while a snap is in progress.
            if ((cardOneHighlighted == false || m_transform.localEulerAngles.z != 180f) && (cardTwoHighlighted == false || m_transform.localEulerAngles.z != 0f))
            {
                if (shouldFlash && !isSnapping)
                {
                    shouldFlash = false;
                }
            }
        }
    }
}//end of snapbuttonview

/*
 * Shows one winner slot in the left panel, with a medal that can be previewed before the winner is
 * known. PrepPanelMedal shows the medal for positions 0 to 2. SetPanelWinner fills the slot once
 * and starts the main animation, delayed one second for top ranks. OnEnable restores the medal and
 * slot state when the object is reactivated.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Core;

public class LeftPanelNewWinnerObject : MonoBehaviour {

	public BPProfilePicture ProfilePicture;
	public BPDynamicImage DauberImage;
    public BPDynamicImage SmallMedalImage;
    public BPDynamicImage BigMedalImage;

	public Animator m_Animator;
    public Animator m_MedalAnimator;
    public RectTransform m_bgRoot;

	const string BotPicturePath = "Sprites/GameView/BotPictures/offlineBot";

	public Sprite m_FirstPlaceSprite;
	public Sprite m_SecondPlaceSprite;
	public Sprite m_ThirdPlaceSprite;

    public GameObject m_PlayerHighlight;

    /// <summary>
    /// Set by the first SetPanelWinner call; later calls are ignored.
    /// </summary>
    private bool hasBeenSet = false;
    /// <summary>
    /// Kept so OnEnable can restore the medal animator's Visible flag after re-activation.
    /// </summary>
    private bool MedalVisible;

    public void PrepPanelMedal(bool visible, int position)
    {
        m_MedalAnimator.gameObject.SetActive(visible);
        MedalVisible = visible;
        if(visible)
        {
            // The Visible flag is set 0.1 seconds later, and only if the medal object is still
            // active then.
            VelrilixTimer.SetTimeout(0.1f, DelayedAnimationSet);
            switch(position)
            {
                // Position is zero-based, unlike winner ranks, which are checked as 1 to 3; other
                // positions keep the current sprite.
                case 0:
                    BigMedalImage.SetSprite(m_FirstPlaceSprite);
                    break;
                case 1:
                    BigMedalImage.SetSprite(m_SecondPlaceSprite);
                    break;
                case 2:
                    BigMedalImage.SetSprite(m_ThirdPlaceSprite);
                    break;
            }
        }
    }

    public bool HasBeenSet
    {
        get { return hasBeenSet; }
    }

    private void DelayedAnimationSet()
    {
        if(m_MedalAnimator.gameObject.activeSelf)
        {
            m_MedalAnimator.SetBool("Visible", true);
        }
    }

	public void SetPanelWinner(WinnerData winner, bool Animated, bool Scroll)
    {
		// Set the relevant data
        if(!hasBeenSet)
        {
            hasBeenSet = true;

            if(winner.m_dauberStyle != null)
            {
                DauberImage.gameObject.SetActive(true);
                DauberImage.SetBaseSprite(winner.m_dauberStyle.GetStandardImagePath());
            }
            else
            {
                DauberImage.gameObject.SetActive(false);
            }

            if(!string.IsNullOrEmpty(winner.m_facebookId))
            {
                ProfilePicture.gameObject.SetActive(true);
                ProfilePicture.SetFacebookId(winner.m_facebookId, true);
            }
            else if(!winner.m_isLocalPlayer)
            {
                ProfilePicture.gameObject.SetActive(true);
                // Integer Range excludes its upper bound, so bots get one of pictures 1 to 12.
                int randomPicture = UnityEngine.Random.Range(1, 13);
                ProfilePicture.SetSprite(string.Format("{0}{1}", BotPicturePath, randomPicture), false, true);
            }

			// if the winner is 1, 2 or 3, then animate their medal spin on their Profile Photo
            if(winner.m_rank <= 3)
            {
                //for re-play games, the medal will be animating in the prep section on top of the profile picture
                if(m_MedalAnimator.gameObject.activeSelf)
                {
                    m_MedalAnimator.SetTrigger("Spin");
                    MedalVisible = false;
                }
                // Any rank up to 3, including 0 or below, shows the small medal and delays the
                // main animation by one second; only ranks 1 to 3 set a sprite.
                SmallMedalImage.gameObject.SetActive(true);
                VelrilixTimer.SetTimeout(1f, TriggerAnimation);

				if(winner.m_rank == 1)
                {
					SmallMedalImage.SetSprite(m_FirstPlaceSprite);	
				}
				else if(winner.m_rank == 2)
                {
					SmallMedalImage.SetSprite(m_SecondPlaceSprite);	
				}
				else if(winner.m_rank == 3)
                {
					SmallMedalImage.SetSprite(m_ThirdPlaceSprite);	
				}
			}
            else
            {
                // Higher ranks hide the small medal by making it transparent and animate at once.
                SmallMedalImage.image.color = Color.clear;
                TriggerAnimation();
            }

			m_PlayerHighlight.SetActive(winner.m_isLocalPlayer);
		}
	}

    private void TriggerAnimation()
    {
        // The timer can fire after the object is destroyed; Unity's overloaded bool check on this
        // skips the work then.
        if(this)
        {
            m_Animator.gameObject.SetActive(true);
            m_MedalAnimator.gameObject.SetActive(false);
            m_Animator.SetTrigger("Animated");
        }
    }

    private void OnEnable()
    {
        if(m_MedalAnimator.gameObject.activeSelf)
        {
            m_MedalAnimator.SetBool("Visible", MedalVisible);
        }

        if(hasBeenSet)
        {
            // Reactivated slots that already hold a winner fire the Quick trigger rather than
            // Animated.
            m_Animator.SetTrigger("Quick");
        }
    }
}

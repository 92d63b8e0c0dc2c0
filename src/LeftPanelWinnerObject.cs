using UnityEngine;
using UnityEngine.UI;

public class LeftPanelWinnerObject : MonoBehaviour
{
    public BPText NameText;
    public BPProfilePicture ProfilePicture;
	public BPDynamicImage DauberImage;

	public Animator m_Animator;
	public bool HasWinner;

	const string BotPicturePath = "Sprites/GameView/BotPictures/offlineBot";
    
	public void InitView()
    {
		if(HasWinner)
        {
			m_Animator.SetBool("AlreadySet", true);
		}
	}

	/// <summary>
	/// Assumes m_facebookId is not null; a null value throws here.
	/// </summary>
	public void SetWinner(WinnerData winner)
    {
        NameText.SetText(TextHelper.GetRanking(winner.m_rank), true, false);
		if(winner.m_dauberStyle != null)
        {
			DauberImage.SetBaseSprite(winner.m_dauberStyle.GetStandardImagePath());
		}

        //when the player is a bot or player (not the online player), 
        //ProfilePicture component will have to do the Fetching & Animation if the picture already exists

        if(winner.m_facebookId.Length > 0)
        {
            ProfilePicture.SetFacebookId(winner.m_facebookId, true);
        }
        else if(!winner.m_isLocalPlayer)
        {
            // Picks one of bot pictures 1 to 12.
            int randomPicture = UnityEngine.Random.Range(1, 13);
            ProfilePicture.SetSprite(string.Format("{0}{1}", BotPicturePath, randomPicture), false, true);
        }
        else
        {
            //local user player, defer to leftPanelView calling ApplyFacebookUserDataStyle
        }

		m_Animator.SetBool("Set", true);
		HasWinner = true;
	}

    public void ApplyFacebookUserDataStyle(FacebookUserData data)
    {
        // This replaces the rank text set by SetWinner with the player's name.
        NameText.SetText(data.fullName);
	}
}

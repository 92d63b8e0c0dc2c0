/*
 * Creates a winner entry from a Resources prefab and fills in its profile picture. A Facebook id
 * other than empty or "N/A" is handed to the picture; otherwise a negative numeric user id selects
 * a numbered bot sprite.
 */
using UnityEngine;

public class WinnerView : MonoBehaviour
{
	public GameObject daubAnchor;
	public GameObject profileAnchor;
	
	public WinnerData winner;
	
	public string profilePicturePrefab = "Prefabs/ProfilePictures/ProfilePictureRound";
	GameObject profilePicture;
	
	public float daubScale = 1f;

	private const string BotPicturePath = "Sprites/GameView/BotPictures/offlineBot";
	
	public static WinnerView InstantiateView(WinnerData winner)
	{
		GameObject instance = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GameView/WinnerView"));
		WinnerView view = instance.GetComponent<WinnerView>();
		view.Configure (winner);
		return view;
	}
	
	public void Configure(WinnerData winner)
	{
		this.winner = winner;
		
		profilePicture = (GameObject)GameObject.Instantiate (Resources.Load(profilePicturePrefab));
		profilePicture.transform.SetParent(profileAnchor.transform,false);
		// Moves the daub anchor to the end of its parent's child order, so it draws after its
		// siblings.
		daubAnchor.transform.SetAsLastSibling();

		// The Facebook id takes precedence; a non-negative user id with no usable Facebook id
		// leaves the picture as instantiated.
		if(this.winner.m_facebookId.Length > 0 && this.winner.m_facebookId != "N/A")
		{
			profilePicture.GetComponent<BPProfilePicture>().SetFacebookId(this.winner.m_facebookId);
		}
		else if(System.Convert.ToInt32(winner.m_userId) < 0)
		{
			// The negated id is appended to the bot path, so a user id of -3 gives BotPicturePath
			// followed by 3.
			profilePicture.GetComponent<BPProfilePicture>().SetSprite( string.Format ("{0}{1}", BotPicturePath, -System.Convert.ToInt32(winner.m_userId)), false ,true ,false);
		}
	}
}

/*
 * Passes both of its public callbacks straight to the assigned announcement scene controller,
 * which decides whether to show more or leave.
 */
using UnityEngine;

public class AnnouncementAnimationHelper : MonoBehaviour
{
	public AnnouncementSceneController announcementScene;

	#region animation
	public void OnAnimateOutComplete()
	{
		announcementScene.OnAnnouncementHideComplete();
	}
	public void OnShouldTransitionToLobby()
	{
		announcementScene.OnShouldTransitionToLobby();
	}
	#endregion
}

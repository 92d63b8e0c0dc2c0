/// <summary>
/// Click advances the announcement scene, passing false to ShowNextAnnouncement.
/// </summary>
public class BDShowNextAnnouncement : ButtonDelegate
{
	public AnnouncementSceneController announcementScene;

	public override void OnClick()
	{
		this.announcementScene.ShowNextAnnouncement(false);
	}
}

/*
 * Runs the announcement screen that comes before the lobby. On scene load it takes the active
 * announcements and shows them one at a time, downloading each image before its show animation
 * plays. The next button stays disabled until the current announcement's minimum view time has
 * passed. ShowNextAnnouncement(false) moves the index on and plays the hide animation. Its relayed
 * callbacks then either show the next item or, once past the last one, go to the lobby. An empty
 * list, a failed download or a lost network also go to the lobby, and transitionedToLobby stops
 * those paths from firing twice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Inventory;

public class AnnouncementSceneController : GenericSceneController
{
    public static string sceneName = "AnnouncementView";

    public List<Announcement> announcementsToShow = null;
    public Animator animator = null;
    public Image image = null;

    public BPUIButton nextButton = null;
    /// <summary>
    /// Holds the Time.time at which the next button unlocks; 0 means no unlock is pending.
    /// </summary>
    public float nextButtonActivateTime = 0f;

    public bool transitionedIn = false;
    public bool transitionedToLobby = false;
    
    #region Private members
    /// <summary>
    /// Stays at -1 until the first announcement is shown, and equals the list count once every
    /// announcement has been hidden.
    /// </summary>
    private int currentAnnouncementIndex = -1;
    #endregion

    #region base overrides
    void Awake()
	{
		gameSceneID = UserController.GameSceneState.AnnouncementScreen;
		transitionInTime = 0.4f;
		transitionOutTime = 0.3f;

		nextButton.interactable = false;
	}

	void OnEnable()
	{
		BingoPop.Get().userController.SetScene(UserController.GameSceneState.AnnouncementScreen);
	}

	protected override void Update()
	{
		// The button unlocks once. For example, MinViewTime 3 set at Time.time 10 enables it on
		// the first frame after 13, and the pending time is then cleared.
		if (nextButtonActivateTime != 0f && !nextButton.interactable && (Time.time > nextButtonActivateTime) && (currentAnnouncementIndex < announcementsToShow.Count))
		{
			nextButton.interactable = true;
			nextButtonActivateTime = 0f;
		}

		if(transitionedToLobby == false && !BingoPop.Get().m_networkStatus.IsNetworkAvailable()){
			transitionedToLobby = true;
			BingoPop.Get().viewStackController.TransitionTo("LobbyView");
		}

		base.Update();
	}

	/// <summary>
	/// With an empty list and firstAnnouncement set, this goes straight to the lobby.
	/// </summary>
	public void ShowNextAnnouncement(bool firstAnnouncement)
	{
		if (firstAnnouncement && announcementsToShow.Count > 0)
		{
			currentAnnouncementIndex = 0;
			ShowAnnouncement();
		}
		else if (firstAnnouncement)
		{
			if (!transitionedToLobby)
			{
				transitionedToLobby = true;
				BingoPop.Get().viewStackController.TransitionTo("LobbyView");
			}
		}
		else
		{
			// The current announcement is reported as hidden before the index moves on; showing
			// the next one waits for OnAnnouncementHideComplete.
			BingoPop.Get().userController.announcements.OnHideAnnouncement(announcementsToShow[currentAnnouncementIndex]);

			this.currentAnnouncementIndex++;
			animator.SetTrigger("HideCurrent");
		}

		nextButton.interactable = false;
	}

	public void OnShouldTransitionToLobby()
	{
		// Leaves only after the index has moved past the last announcement.
		if (currentAnnouncementIndex >= announcementsToShow.Count)
		{
			BingoPop.Get().viewStackController.TransitionTo("LobbyView");
		}
	}

    public void OnAnnouncementHideComplete()
    {
        if (currentAnnouncementIndex < announcementsToShow.Count)
        {
            ShowAnnouncement();
        }
    }

	private void ShowAnnouncement()
	{
		this.SetButtonActivationTime();

		Announcement announcement = announcementsToShow[currentAnnouncementIndex];

		BingoPop.Get().userController.DownloadAnnouncementImage(announcement, delegate (bool complete) {

            if (complete)
            {
                // After the download reports completion, the sprite is taken from the
                // announcements cache, keyed by the announcement's ImageUrl.
                image.sprite = BingoPop.Get().userController.announcementsCache.cachedImages[announcement.ImageUrl];
                animator.SetTrigger("ShowNext");
            }else {
				if(!transitionedToLobby){
					transitionedToLobby = true;
					BingoPop.Get().viewStackController.TransitionTo("LobbyView");
				}
			}
        });
	}

	private void SetButtonActivationTime()
	{
	    if (currentAnnouncementIndex < announcementsToShow.Count)
	    {
	        nextButtonActivateTime = Time.time + announcementsToShow[currentAnnouncementIndex].MinViewTime;
	    }
	}

    public override void OnSceneLoaded()
    {
		base.OnSceneLoaded();

		announcementsToShow = BingoPop.Get().userController.announcements.ActiveAnnouncements();
        ShowNextAnnouncement(true);

		transitionedIn = true;
    }

    protected override void TransitionOutComplete(System.Action completion)
    {
        base.TransitionOutComplete(completion);
        // Announcement data and cached images are released only after the scene has finished
        // transitioning out.
        BingoPop.Get().userController.announcements.DestroyUnneededAnnouncements();
        BingoPop.Get().userController.DestroyAnnouncementCache();
    }
    #endregion
}

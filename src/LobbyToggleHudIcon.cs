/*
 * Lobby switch button that shows either the lobby icon or the high-roller icon, greyed and
 * labelled as locked until the lobby's unlock stage is reached. Initialize and TransitionIn pick
 * the target lobby key and its unlock stage, then redraw, and Update rechecks the lock every 1.5
 * s. A click switches lobbies when unlocked, or opens a popup naming the unlock value when locked.
 * A tutorial arrow is attached after transitioning in.
 */
using Bingo.ReferenceData;
using UnityEngine;
using UnityEngine.UI;

public class LobbyToggleHudIcon : TransitionView {

#region UI
    [Header("Project References")]
    public Sprite HighRollersIcon;
    public Sprite LobbyIcon;

    [Header("Prefab Visual Components")]
    public Image iconImage;
    public BPText textObj;
    public Animator SheenAnim;

    [Header("Messages")]
    public string lockedText;
    public string unlockedText;
    public string popupText;

    [Header("Other")]
    public Color LockedIconColor;
    private bool m_isUnlocked;
    #endregion

    public LobbyStagesController m_stageController;

    //Maintain Lobby/Unlock State
    private Stage m_unlockingStage;
    private RDStage.LobbyKey m_lobbyKey;

    //Tutorial
    private GameObject tutorialArrow;

    #region Initialize
    public void Initialize()
	{
		// The switch target is the first key GetAllLobbyKeys returns for the current lobby.
		m_lobbyKey = BingoPop.Get().stages.GetAllLobbyKeys(m_stageController.GetCurrentLobbyKey())[0];
		m_unlockingStage = BingoPop.Get().stages.GetUnlockStageForLobbyKey(m_lobbyKey);
		timeToNextRefresh = REFRESH_INTERVAL;
		UpdateLobbyState(m_lobbyKey);
		// Forced so the text and colour are drawn even when the state matches the default.
		UpdateLockedState(true);
    }

	#endregion

	#region User Input
	//Click
	public void OnClick()
    {
        // Switching is ignored while the lobby controller is already transitioning. A successful
        // switch completes the high-roller tutorial step and drops the arrow reference.
        if (m_isUnlocked && !BingoPop.Get().lobbyController.lobbyIsTransitioning)
        {
            m_stageController.SwitchLobbyStage(m_lobbyKey);
			BingoPop.Get().tutorialController.CompleteTutorialStep(TutorialController.TutorialStep.HighRollerLobby);
			tutorialArrow = null;
		}

        if (!m_isUnlocked)
        {
			GenericWindowView window = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
			// popupText is a format string whose {0} receives the unlock stage's unlock value.
			window.Setup(string.Format(popupText, m_unlockingStage.m_unlockValue),						
						"Sprites/Dialogs/Modals/uhOh", 
						false,
						"BP#Ok");

			window.SetAutoCloseOnConfirm(true);
			window.Show();
        }
    }
	#endregion

	#region Refresh

	//Rate low priority visuals update
	private float timeToNextRefresh;
	private const float REFRESH_INTERVAL = 1.5f;

	//Refresh only lowpriority display status
	private void Update()
	{
		timeToNextRefresh -= Time.deltaTime;
		if (timeToNextRefresh <= 0)
		{
			timeToNextRefresh = REFRESH_INTERVAL;
			UpdateLockedState();
		}
	}

	#endregion

	#region Tutorial
	protected override void OnDestroy()
	{
		if (BingoPop.Get() != null && tutorialArrow != null)
		{
			// The arrow is handed back to the tutorial controller before the base cleanup runs.
			BingoPop.Get().tutorialController.RemoveSpecificArrow(TutorialController.TutorialStep.HighRollerLobby, tutorialArrow);
			tutorialArrow = null;
		}
		base.OnDestroy();
	}

	//Tutorial
	public override float TransitionIn(bool animated = true, System.Action onComplete = null)
	{
		// The target lobby and unlock stage are recomputed from the current lobby each time the
		// view comes in.
		m_lobbyKey = BingoPop.Get().stages.GetAllLobbyKeys(m_stageController.GetCurrentLobbyKey())[0];
		m_unlockingStage = BingoPop.Get().stages.GetUnlockStageForLobbyKey(m_lobbyKey);
		UpdateLobbyState(m_lobbyKey);
		UpdateLockedState(true);

		// AddTutorialArrow runs as the completion callback, so the arrow appears only once the
		// view has finished coming in.
		return base.TransitionIn(animated, AddTutorialArrow);
	}

	//Only Used for the Tutorial
	private void AddTutorialArrow()
	{
		if (tutorialArrow == null)
		{
			// An arrow is made only once, and only while the step is incomplete and the unlock
			// stage reports unlocked.
			if (!BingoPop.Get().tutorialController.IsTutorialStepComplete(TutorialController.TutorialStep.HighRollerLobby) && m_unlockingStage != null && m_unlockingStage.IsStageUnlocked())
			{
				tutorialArrow = BingoPop.Get().tutorialController.InstantiateArrow(TutorialController.TutorialStep.HighRollerLobby, 0, 180, 325);
				tutorialArrow.transform.SetParent(transform, false);
				tutorialArrow.transform.position = transform.position;
				tutorialArrow.GetRectTransform().anchoredPosition = new Vector2(90, -90);
				tutorialArrow.transform.localScale /= 1.428f;
			}
		}
	}


	#endregion

	#region State Setup
	private void UpdateLobbyState(RDStage.LobbyKey lobbyKey)
	{
		// The common lobby never shows the sheen; the other lobby's sheen follows the current
		// m_isUnlocked value.
		if (lobbyKey == RDStage.LobbyKey.CommonLobby)
		{
			iconImage.sprite = LobbyIcon;
			if (SheenAnim != null)
			{
				SheenAnim.enabled = false;
				SheenAnim.gameObject.SetActive(false);
			}
		}
		else
		{
			iconImage.sprite = HighRollersIcon;
			if (SheenAnim != null)
			{
				SheenAnim.gameObject.SetActive(m_isUnlocked);
				SheenAnim.enabled = m_isUnlocked;
			}
		}
	}

	private void UpdateLockedState(bool force = false)
	{
        bool newLockedState;
        // Without an unlock stage the button is treated as unlocked.
        if (m_unlockingStage == null)
        {
            //Uhoh.
            newLockedState = true;
        }
        else
        {
            newLockedState = m_unlockingStage.IsStageUnlocked();
        }
        // Text, colour and sheen are only rewritten when the state changes or a redraw is forced.
        if (m_isUnlocked != newLockedState || force)
        {
            m_isUnlocked = newLockedState;
            if(m_isUnlocked)
            {              
                textObj.SetText(unlockedText);
                iconImage.color = Color.white;
			}
            else
            {
                textObj.SetText(lockedText);
                iconImage.color = LockedIconColor;
				if (SheenAnim != null)
				{
					SheenAnim.enabled = false;
					SheenAnim.gameObject.SetActive(false);
				}
			}
        }
    }

	#endregion
}

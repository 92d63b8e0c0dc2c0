/*
 * Drives a HUD icon that opens the first stage listed for the None lobby key. On Awake it picks
 * that stage, or hides the icon when there is none. It then starts the stage download and loads
 * the mini bubble sprite. A notification shows when unmerged puzzles wait and the puzzles are not
 * all complete. Locked stages get a tint and locked text, and a tutorial arrow is placed until the
 * bottom-icon tutorial step is done. A click opens the stage or a locked popup, with a double-tap
 * guard shared through StageView.lastStageClickTime.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HudIconStageView : MonoBehaviour
{
    public Image stageSprite;
    public Color LockedIconColor;
    public GameObject notificationIcon;
    public Text lockedText;
    private Vector3 lastPosition;

    public Stage m_stage { get; private set; }

    private TutorialController m_tutorialController;
    private GameObject tutorialHand;

    void Awake()
    {
        Initialize();
    }

    void Initialize()
    {
        m_tutorialController = BingoPop.Get().tutorialController;

        notificationIcon.SetActive(false);
        // Only the first returned stage is used; an empty list deactivates the icon.
        List<Stage> allStages = BingoPop.Get().stages.AllStages(Bingo.ReferenceData.RDStage.LobbyKey.None);
        this.gameObject.SetActive(allStages.Count > 0);
        if (allStages.Count > 0)
        {
            m_stage = allStages[0];
            StageView.StartDownload(m_stage);
            // The sprite path is built from the stage reference, and the sprite is applied only
            // when the load reports success.
            BingoPop.Get().Resources.LoadSprite("Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + m_stage.stageRef + "BubbleMini.png", OnBubbleSpriteComplete);

            int completedPuzzleCount = BingoPop.Get().Inventory.QuantityOfItem(m_stage.CompletedPuzzleName());
            // The completed count is capped at the total, so 12 completed of 10 counts as 10 and
            // blocks the notification.
            if (completedPuzzleCount >= m_stage.GetTotalPuzzleCount())
            {
                completedPuzzleCount = m_stage.GetTotalPuzzleCount();
            }

            int unmergedPuzzleCount = BingoPop.Get().Inventory.QuantityOfItem(m_stage.UnmergedPuzzleName());
            // Example: 3 unmerged with 4 of 10 complete shows the notification; any unmerged count
            // with all 10 complete does not.
            if (unmergedPuzzleCount > 0 && completedPuzzleCount < m_stage.GetTotalPuzzleCount())
            {
                notificationIcon.SetActive(true);
            }
            InitializeTutorialHand();
            InitializeLockedState();
        }
        else
        {
            m_stage = null;
        }
    }

    protected void InitializeLockedState()
    {
        bool isUnlocked = m_stage.IsStageUnlocked();
        lockedText.gameObject.SetActive(!isUnlocked);

        if (isUnlocked)
        {
            stageSprite.color = Color.white;
        }
        else
        {
            stageSprite.color = LockedIconColor;
        }
    }

    /// <summary>
    /// A click within 0.5 seconds of the last stage click from any stage view is ignored, because
    /// the timestamp is a shared static.
    /// </summary>
    public void OnClick()
    {
        // Guard against double-taps.
        if (StageView.lastStageClickTime > Time.time - 0.5f)
            return;

        if (!m_stage.IsStageUnlocked())
        {
            GenericWindowView stageLockedWindow = (GenericWindowView)GenericWindowView.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, -1, WindowView.WindowTheme.Unset);
            stageLockedWindow.Setup(
                "Sorry, you must be level " + m_stage.m_unlockValue + " to play this stage!\nPlease come back later.",  // message
                "Sprites/Dialogs/Modals/uhOh"                                                                           // Optional Image File Name
                , false, "BP#Ok");
            stageLockedWindow.SetAutoCloseOnConfirm(true);
            stageLockedWindow.Show();
            return;
        }

        // The previous lobby key is saved before opening. The click time is recorded only for
        // unlocked stages, so tapping a locked icon does not start the guard window.
        PlayerPrefs.SetInt("pre_game_lobby_key", (int)BingoPop.Get().lobbyController.previousSceneLobbyKey);
        StageView.lastStageClickTime = Time.time;
        bool success = StageView.DoOpenStage(m_stage);
        // The tutorial step completes only when the stage actually opened, and the arrow goes with
        // it.
        if (success && !this.m_tutorialController.IsTutorialStepComplete(TutorialController.TutorialStep.ClickedBottomIconStage))
        {
            this.m_tutorialController.CompleteTutorialStep(TutorialController.TutorialStep.ClickedBottomIconStage);
            RemoveTutorialHand();
        }
    }

    void OnDestroy()
    {
        RemoveTutorialHand();
    }

    void InitializeTutorialHand()
    {
        // The arrow appears only on an unlocked stage whose tutorial step is still open. It is
        // offset by five times this icon's size and scaled to 0.6. Example: a 40 by 40 icon moves
        // it by -200, -200.
        if (m_stage.IsStageUnlocked() && !this.m_tutorialController.IsTutorialStepComplete(TutorialController.TutorialStep.ClickedBottomIconStage))
        {
            this.tutorialHand = this.m_tutorialController.InstantiateArrow(TutorialController.TutorialStep.ClickedBottomIconStage, 0, 0, 135);
            this.tutorialHand.transform.SetParent(this.transform, false);
            float x = this.tutorialHand.GetRectTransform().anchoredPosition.x - this.GetRectTransform().rect.width * 5;
            float y = this.tutorialHand.GetRectTransform().anchoredPosition.y - this.GetRectTransform().rect.height * 5;
            this.tutorialHand.GetRectTransform().anchoredPosition = new Vector2(x, y);
            this.tutorialHand.GetRectTransform().localScale = new Vector3(.6f, .6f, .6f);
        }
    }

    void OnBubbleSpriteComplete(bool success, Sprite sprite)
    {
        if (success)
            stageSprite.sprite = sprite;
    }

    void RemoveTutorialHand()
    {
        // The reference is cleared after removal, so a later click and OnDestroy do not remove the
        // arrow twice.
        if (this.tutorialHand != null && this.m_tutorialController != null)
        {
            this.m_tutorialController.RemoveSpecificArrow(TutorialController.TutorialStep.ClickedBottomIconStage, this.tutorialHand);
            this.tutorialHand = null;
        }
    }

}

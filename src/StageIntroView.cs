using UnityEngine;

public class StageIntroView : WindowController
{
    public BPDynamicImage backgroundImageView;
    private float stageSnapDelay = 0.4f;
    public static string WindowPrefab = "Prefabs/LobbyView/StageIntroView";

    public override void Setup()
    {
        base.Setup();
        showCloseButton = DialogController.ConditionalBool.True;
    }

    /// <summary>
    /// Empty until InitializeWithEvent runs; the go-to button then only closes.
    /// </summary>
    private string stageKey; //stage that snapps to, based on event prefab
    public void InitializeWithEvent(string stageKey)
    {
        // The sprite path is built from the key, so the bundle must hold a matching "_intro"
        // folder.
        backgroundImageView.SetBaseSprite("Assets/Bundles/Auto/Sprites/Events/" + stageKey + "_intro/stage_intro.jpg");
        this.stageKey = stageKey;
    }

    public void OnGoToButtonClicked()
    {
        if (!string.IsNullOrEmpty(stageKey))
        {
            // Can't snap and animate at the same time, so space these 2 events out
            BingoPop.Get().lobbyController.SnapToStage(stageKey);
            // Card select waits stageSnapDelay seconds so the snap can finish first.
            BPTimerController.ScheduleTimer(stageSnapDelay, () => { BingoPop.Get().lobbyController.ShowCardSelect(true); }, 0f, "_timer");
        }

        CloseDialog();
    }

}

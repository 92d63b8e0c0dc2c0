/// <summary>
/// Button that scrolls the lobby to the stage named by stageKey and opens its card selection 0.4 s
/// later. An empty key does nothing.
/// </summary>
public class GoToStageButtonDelegate : ButtonDelegate
{
    public string stageKey;

    float stageSnapDelay = 0.4f;

    public override void OnClick()
    {
        if (string.IsNullOrEmpty(stageKey)) return;

        BingoPop.Get().lobbyController.SnapToStage(stageKey);
        BPTimerController.ScheduleTimer(stageSnapDelay, delegate {
            BingoPop.Get().lobbyController.ShowCardSelect(true);
        }, 0f, "_timer");
    }
}

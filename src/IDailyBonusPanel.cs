/// <summary>
/// Panel contract: InitPanel receives the DailyBonusPopUp passed as its parent.
/// </summary>
public interface IDailyBonusPanel
  {
  void InitPanel( DailyBonusPopUp parent );
  }

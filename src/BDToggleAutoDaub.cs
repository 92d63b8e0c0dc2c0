/*
 * Checkbox button that flips the current game config's auto-daub setting and mirrors it on the
 * check mark.
 */
using UnityEngine;

public class BDToggleAutoDaub : ButtonDelegate
{
   public GameObject checkBox;

   private void OnEnable()
   {
      // Resyncs the check mark with the config each time the object becomes active.
      checkBox.SetActive(BingoPop.Get().m_CurrentGameConfig.UseAutoDaub());
   }

   public override void OnClick()
   {
      BingoPopGame.BPGameLogicConfig gameConfig = BingoPop.Get().m_CurrentGameConfig;
      bool newAutoDaubSetting = !gameConfig.UseAutoDaub();
      gameConfig.SetAutoDaub(newAutoDaubSetting);

      checkBox.SetActive(newAutoDaubSetting);
   }
}

/*
 * Click builds the goals help window from its prefab, sets it up, makes its back button close it,
 * then shows it.
 */
using UnityEngine;

public class BDOpenGoalsHelp : ButtonDelegate
{
   public override void OnClick()
   {
      GoalsHelpView goalsController = WindowController.InstantiateWindowController(GoalsHelpView.prefabPath) as GoalsHelpView;
      goalsController.Setup();

      goalsController.SetBackButtonAsCloseButton();
      goalsController.Show();
   }
}

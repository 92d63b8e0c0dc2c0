/*
 * On click, asks the shared view stack controller to move to the named scene, animated or not.
 */
using UnityEngine;

public class BPViewStackTransition : ButtonDelegate
{
  public enum StackAction
  {
    To,
    Back,
    BackTo,
    SwapTo,
    SetRoot,
  }

  public StackAction action;
  public string scene;
  public bool animated = true;

  public override void OnClick()
  {
    BingoPop.Get().viewStackController.TransitionTo(scene, animated);
  }
}

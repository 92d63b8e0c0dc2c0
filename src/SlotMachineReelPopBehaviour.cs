/*
 * An animator state behaviour that raises OnReelGlowComplete each time the animator exits its
 * state.
 */
using UnityEngine;
using UnityEngine.Events;


public class SlotMachineReelPopBehaviour : StateMachineBehaviour
{
  public UnityEvent OnReelGlowComplete = new UnityEvent();

  public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    OnReelGlowComplete.Invoke();
  }
}

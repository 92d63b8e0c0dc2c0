/*
 * An animator state behaviour that raises OnSpinComplete each time the animator exits its state.
 */
using UnityEngine;
using UnityEngine.Events;

public class SlotMachineSpinningBehaviour : StateMachineBehaviour 
{
  public UnityEvent OnSpinComplete = new UnityEvent();

	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
  {
    OnSpinComplete.Invoke();
	}
}

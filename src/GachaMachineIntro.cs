/*
 * Animator state behaviour that runs the callback stored by SetCallback when the animator exits
 * its attached state.
 */
using System;
using UnityEngine;

public class GachaMachineIntro : StateMachineBehaviour
{
	private Action m_ExitCallback;

	public void SetCallback(Action exitCallback)
	{
		m_ExitCallback = exitCallback;
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (m_ExitCallback != null)
		{
			m_ExitCallback();
		}
	}
}

/*
 * Animator state behaviour that runs the callback stored by SetCallback when the animator exits
 * the state it is attached to.
 */
using System;
using UnityEngine;

public class GachaCapsuleIntro : StateMachineBehaviour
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

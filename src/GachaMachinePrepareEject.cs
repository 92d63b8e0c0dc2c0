/*
 * Animator state behaviour that runs the callback passed to SetCallback each time the animator
 * enters its attached state.
 */
using System;
using UnityEngine;

public class GachaMachinePrepareEject : StateMachineBehaviour
{
	private Action m_EnterCallback;

	public void SetCallback(Action exitCallback)
	{
		m_EnterCallback = exitCallback;
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (m_EnterCallback != null)
		{
			m_EnterCallback();
		}
	}
}

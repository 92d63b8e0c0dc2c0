/*
 * Animator behaviour that runs the stored callback when the animator leaves the sub-state machine
 * it is attached to.
 */
using System;
using UnityEngine;

public class GachaCapsuleLayer : StateMachineBehaviour
{
	private Action m_ExitCallback;

	public void SetCallback(Action exitCallback)
	{
		m_ExitCallback = exitCallback;
	}

	public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
	{
		if (m_ExitCallback != null)
		{
			m_ExitCallback();
		}
	}
}

/*
 * Animator state behaviour that invokes OnShowFinished, when it is set, each time an attached
 * state exits.
 */
using UnityEngine;
using System;

namespace Velrilix.Framework.Casual.View.Animation {
	
	public class AnimViewBaseShowBehaviour : StateMachineBehaviour		
	{	
		public Action OnShowFinished;
		
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if(OnShowFinished!= null) OnShowFinished();
		}
	}
}

/*
 * Animator state behaviour that invokes OnHideFinished, when it is set, each time an attached
 * state exits.
 */
using UnityEngine;
using System;

namespace Velrilix.Framework.Casual.View.Animation {
	
	public class AnimViewBaseHideBehaviour : StateMachineBehaviour		
	{
		public Action OnHideFinished;
		
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if(OnHideFinished != null) OnHideFinished();
		}
	}
}

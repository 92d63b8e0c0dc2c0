/*
 * Adds a vertical-squash transition between a watcher and its partner states. Moving from a
 * partner state to one of its own activates this object and scales it in after a half-duration
 * delay. Moving from its own state to a partner state scales it out and then deactivates it. Any
 * other change simply sets it active or inactive.
 */
using System.Collections.Generic;
using Velrilix.Library.Animation;
using UnityEngine;
using UnityEngine.UI;
public class StoreListViewAnimatedStateWatcher : StoreListViewStateWatcher
{
	public List<StoreItemGridView.State> partnerState;
    protected float backgroundRadius;
	
	private Vector3 inScale;
	private bool animatingIn;
	/// <summary>
	/// This keeps the resting x scale with zero height and is used as the collapsed pose.
	/// </summary>
	private Vector3 outScale {
		get {
			return new Vector3(inScale.x, 0f, 1f);
		}
	}
	
	private static float AnimationDuration = 0.4f;
	
	void Awake ()
	{
		inScale = transform.localScale;
        backgroundRadius = this.GetRectTransform().rect.height;
	}
	
	public virtual void AnimateIn(float duration, float delay = 0f)
	{
		animatingIn = true;
		transform.localScale = outScale;
		VelrilixAnim.Get().Scale(gameObject, gameObject.transform.localScale, inScale, duration, delegate{
			animatingIn = false;
		},delay,VelrilixAnimEaseType.EaseOutQuad);
	}
	
	public virtual void AnimateOut(float duration, float delay = 0f)
	{
		transform.localScale = inScale;
		VelrilixAnim.Get().Scale(gameObject, gameObject.transform.localScale, outScale, duration, delegate{
			// If AnimateIn started during the scale-out, the object stays active and is not reset,
			// so the scale-in takes precedence.
			if(!animatingIn) {
				transform.localScale = inScale;
				gameObject.SetActive(false);
			}
		},delay,VelrilixAnimEaseType.EaseInQuad);
	}
	
	public override void OnStateChanged(StoreItemGridView.State state, StoreItemGridView.State oldState)
	{
		bool show = false;
		bool onScreen = false;
		
		bool partnerShow = false;
		bool partnerOnScreen = false;
		
		foreach(StoreItemGridView.State stateName in showForState) {
			if(stateName == state) {
				show = true;
			} else if(stateName == oldState) {
				onScreen = true;
			}
		}
		
		foreach(StoreItemGridView.State stateName in partnerState) {
			if(stateName == state) {
				partnerShow = true;
			} else if(stateName == oldState) {
				partnerOnScreen = true;
			}
		}
		
		//if its not on the screen, it just pops on
		if(show) {
			gameObject.SetActive(true);
			if(partnerOnScreen) {
				// With AnimationDuration 0.4, the partner scales out over 0.2s while this one
				// waits 0.2s and then scales in over 0.2s.
				AnimateIn(AnimationDuration/2,AnimationDuration/2);
			}
		} else if (partnerShow && onScreen) {
			//its shifting to the partner
			AnimateOut(AnimationDuration/2);
		} else {
			gameObject.SetActive(false);
		}
	}
}

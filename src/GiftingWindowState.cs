/*
 * Base for gifting window pages. A concrete state sets stateType and receives its controller
 * through Initialize, and the object is activated or deactivated together with its transition
 * views.
 */
using UnityEngine;

public abstract class GiftingWindowState : MonoBehaviour {
	protected GiftingWindowController controller;
	public GiftingWindowStateType stateType;
	public TransitionView[] transitionableViews;

	public abstract void Initialize(GiftingWindowController giftingWindowController);

	public virtual void TransitionViewsIn() {
		gameObject.SetActive(true);
		foreach (TransitionView view in transitionableViews) {
			view.TransitionIn(true, null);
		}
	}

	public virtual void TransitionViewsOut() {
		foreach (TransitionView view in transitionableViews) {
			view.TransitionOut(null);
		}
		// The object is deactivated immediately, without waiting for the out transitions to
		// finish.
		gameObject.SetActive(false);
	}
}

/*
 * Base for one page of a window run by WindowStateController. Transitioning in plays the
 * transition views and creates stateContentPrefab on first use as a nested WindowState under this
 * transform. Transitioning out plays the views out and passes the transition to the nested state
 * at once. After transitionOutTime it calls the completion and, when destroyOnTransitionOut is
 * set, destroys the nested state. Escape returns to goBackState when goBackOnExitPressed is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WindowState : MonoBehaviour {
	public bool observeTheme;
	public Button goBackButton;
	public string stateName;
	public TransitionView[] transitionableViews;
	public bool goBackOnExitPressed;
	public GameObject stateContentPrefab;
	public float transitionInTime = 0.6f;
	public float transitionOutTime = 0.6f;
	public bool destroyOnTransitionOut = true;
	
	public WindowStateController windowStateController { get; set; }
	/// <summary>
	/// Nested content instance, not this state. It is created once and reused while it exists.
	/// </summary>
	public WindowState windowState { get; set; }
	public WindowState goBackState { get; set; }

	protected virtual void Start() {
	}

	public virtual void ThemeChanged(object sender, object key, string theme, string oldTheme) {
	}

	/// <summary>
	/// A state that observes the theme takes the notifier's theme at once.
	/// </summary>
	public void SetThemeNotifier(ThemeNotifier themeNotifier) {
		if (observeTheme) {
			ThemeChanged(themeNotifier, "theme", themeNotifier.theme, null);
		}
	}
	
	protected virtual void OnDestroy() {
		// Destroying this state also destroys its nested content.
		DestroyWindowState();
	}

	protected virtual void Update() {
		// The controller resets goBackState to its default state on every entry, so escape leads
		// there.
		if (InputHelper.isEscapedPressed() && goBackOnExitPressed && goBackState != null) {
			windowStateController.GoToState(goBackState);
		}
	}

	private void DestroyWindowState() {
		if(windowState != null) {
			Destroy(windowState.gameObject);
			windowState = null;
		}
	}
	
	public virtual void TransitionViewsIn(bool animated = true, Action<WindowState> configureWindowStateBlock = null) {
		foreach (TransitionView view in transitionableViews) {
			view.TransitionIn(animated, null);
		}
		if (stateContentPrefab != null) {
			if (windowState == null) {
				// configureWindowStateBlock runs only when the content is first created, before it
				// is parented and linked to the controller.
				windowState = Instantiate(stateContentPrefab).GetComponent<WindowState>();
				if (configureWindowStateBlock != null) {
					configureWindowStateBlock(windowState);
				}
				windowState.transform.SetParent(transform, false);
				windowState.windowStateController = windowStateController;
			}
			windowState.TransitionViewsIn(animated, null);
		}
	}

	public virtual void TransitionViewsOut(Action completion) {
		foreach (TransitionView view in transitionableViews) {
			view.TransitionOut(null);
		}
		// The completion waits for transitionOutTime, not for the views to finish; GoToState
		// enters the next state from this completion.
		BPTimerController.ScheduleTimer(transitionOutTime, () => {
			TransitionOutComplete(completion);
		});
		if (windowState != null) {
			windowState.TransitionViewsOut(null);
		}
	}

	void TransitionOutComplete(Action completion) {
		// The completion runs before the content is destroyed, so the next state is entered while
		// the old content still exists.
		if (completion != null) {
			completion();
		}
		if (destroyOnTransitionOut) {
			DestroyWindowState();
		}
	}
}

/*
 * Switches a window between its WindowState pages. GoToState by name picks the first state with
 * that name. GoToState by reference refuses online-only states when the network is unavailable.
 * Otherwise it transitions the current state out, and in that transition's completion deactivates
 * the old state and enters the new one.
 */
using UnityEngine;

public class WindowStateController : MonoBehaviour {
	public enum KV {
		State
	}

	public WindowController WindowControllerRef;
	public WindowState[] windowStates;
	public WindowState[] onlineOnlyStates;
	public WindowState defaultState;
	public WindowState currentState;

	public void Awake() {
		currentState = defaultState;
	}
	
	/// <summary>
	/// An unknown name does nothing.
	/// </summary>
	public void GoToState(string stateName, bool animated = true, System.Action<WindowState> configureWindowStateBlock = null) {
		foreach (WindowState state in windowStates) {
			if (state.stateName == stateName) {
				GoToState(state, animated, configureWindowStateBlock);
				break;
			}
		}
	}
	
	public void GoToState(WindowState state, bool animated = true,
		System.Action<WindowState> configureWindowStateBlock = null) 
	{
		// A blocked entry shows the internet-required message and leaves the current state
		// unchanged.
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable()) {
			foreach (WindowState onlineOnlyState in onlineOnlyStates) {
				if (onlineOnlyState == state) {
					OfflineWarningHelper.ShowInternetRequiredMessage();
					return;
				}
			}
		}
		if (currentState != null) {
			currentState.TransitionViewsOut(() => {
				// Runs before DoGoToState reassigns currentState, so the state being left is the
				// one deactivated.
				currentState.gameObject.SetActive(false);
				DoGoToState(state, animated, configureWindowStateBlock);
			});
		} else {
			// With no current state, for example when defaultState is unset, the new state is
			// entered at once.
			DoGoToState(state, animated, configureWindowStateBlock);
		}
	}

	void DoGoToState(WindowState state, bool animated = true,
		System.Action<WindowState> configureWindowStateBlock = null)
	{
		currentState = state;
		currentState.gameObject.SetActive(true);
		// Every entered state has its back target reset to defaultState.
		currentState.gameObject.GetComponent<WindowState>().goBackState = defaultState;
		state.windowStateController = this;
		state.TransitionViewsIn(animated, configureWindowStateBlock);
	}
}

/*
 * Activates its GameObject only when the grid view's new state is listed in showForState, and
 * deactivates it otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
public class StoreListViewStateWatcher : MonoBehaviour {

	public List<StoreItemGridView.State> showForState;

	public virtual void OnStateChanged(StoreItemGridView.State state, StoreItemGridView.State oldState)
	{
		bool show = false;
		
		foreach(StoreItemGridView.State stateName in showForState) {
			if(stateName == state) {
				show = true;
				break;
			}
		}
		
		gameObject.SetActive(show);
	}
}

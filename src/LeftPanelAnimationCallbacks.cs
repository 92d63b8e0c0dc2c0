using UnityEngine;
using UnityEngine.Events;

public class LeftPanelAnimationCallbacks : MonoBehaviour
{
	public UnityEvent OnExitComplete = new UnityEvent(); //button explode animation on left bar
	public UnityEvent OnEntryComplete = new UnityEvent(); //button explode animation on left bar

	/// <summary>
	/// Each call just invokes its UnityEvent, so listeners run immediately on the caller's frame.
	/// </summary>
	public void PanelExitComplete()
	{
		OnExitComplete.Invoke();
	}
	
	public void PanelEntryComplete()
	{
		OnEntryComplete.Invoke();
	}
}

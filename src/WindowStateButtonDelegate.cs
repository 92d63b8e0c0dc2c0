/*
 * On click, sends the assigned WindowStateController to onMouseUpState, passing
 * configureWindowStateBlock; with no controller, the click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowStateButtonDelegate : ButtonDelegate
{
	public WindowStateController stateController;
	public string onMouseUpState;
	public System.Action<WindowState> configureWindowStateBlock;
	
	public override void OnClick()
	{
		if (stateController != null)
		{
			stateController.GoToState(onMouseUpState, true, configureWindowStateBlock);
		}
	}
}

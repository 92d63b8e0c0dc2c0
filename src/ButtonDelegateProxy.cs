/*
 * Forwards each click to every delegate in buttonDelegates, in array order.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDelegateProxy : ButtonDelegate 
{
	public ButtonDelegate[] buttonDelegates;
	
  override public void OnClick()
  {
		foreach(ButtonDelegate d in buttonDelegates)
		{
			d.OnClick();
		}
  }
}

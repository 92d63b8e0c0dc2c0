using UnityEngine;

public static class InputHelper
{
	/// <summary>
	/// True on the frame the Escape key (Android back button) goes down.
	/// </summary>
	public static bool isEscapedPressed()
	{
		return Input.GetKeyDown(KeyCode.Escape);
	}
}

/*
 * Holds a text reference; its one handler only logs an error naming the host object and leaves the
 * label untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardSelectModeLabel : MonoBehaviour
{
	public BPText bPText;

	private void OnThemeChange(object sender, object key, string value, string oldValue)
	{
		Debug.LogError("This class is not supported! CardSelectModeLabel on " + gameObject.name);
	}
}

/*
 * Does nothing but log, each time it is enabled, a request to remove it from the named GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class BPThemedImage : MonoBehaviour {
	public Image image;
	public string themeItemName;

	void OnEnable(){
		UnityEngine.Debug.Log("Themed images are no longer supported, please remove this monobehavior: " + gameObject.name);

	}
}

/*
 * Fills two UI Text fields, a name and an access time, from the strings passed to Setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleInfo : MonoBehaviour
{
	public Text nameText;

	public Text accessTimeText;

	public void Setup(string name, string accessTime)
	{
		nameText.text = name;
		accessTimeText.text = accessTime;
	}
}

/*
 * Every frame, Update calls PopulateData, which destroys each child object under assetListParent.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleDebugPanel : MonoBehaviour
{
	public RectTransform assetListParent;

	private string listPrefab = "Prefabs/Debug/bundleInfo";

	public void PopulateData()
	{
		for (int i = 0; i < assetListParent.transform.childCount; i++)
		{
			// Destroy takes effect at the end of the frame, so childCount and the child indices
			// stay stable while this loop runs.
			Object.Destroy(assetListParent.transform.GetChild(i).gameObject);
		}
	}

	private void Update()
	{
		PopulateData();
	}
}

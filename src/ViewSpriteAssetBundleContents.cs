/*
 * MonoBehaviour that exposes a BPAutoGrid field and a public ChooseBundle method that takes no
 * arguments.
 */
using UnityEngine;

public class ViewSpriteAssetBundleContents : MonoBehaviour
{
	public BPAutoGrid grid;

	public void ChooseBundle()
	{
	}
}

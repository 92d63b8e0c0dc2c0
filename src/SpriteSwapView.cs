/*
 * Shows one image from a list at a time: SwapImage hides the current one and activates the one at
 * the given index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteSwapView : MonoBehaviour
{
	public Image[] spriteList;
	int activeIndex = 0;

	public void SwapImage(int index)
	{
		if (index > (spriteList.Length - 1))
		{
			UnityEngine.Debug.Log("HighStakesDaubView - SwapImage: Image index out of range.");
			return;
		}

		spriteList[activeIndex].gameObject.SetActive(false);
		spriteList[index].gameObject.SetActive(true);
		activeIndex = index;
	}
}

/*
 * Shows one prize: the quantity text is set at once, and the icon sprite is loaded through the
 * game's resource loader. The sprite is assigned only when the load reports success, so a failed
 * load leaves the prefab's icon in place.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardRewardPrizeView : MonoBehaviour
{
	public BPText m_quantity;

	public Image m_icon;

	public void Setup(string quantityText, string imagePath)
	{
		this.m_quantity.SetText(quantityText, true, false);
		BingoPop.Get().Resources.LoadSprite(imagePath, new Action<bool, Sprite>(this.OnIconLoaded), false);
	}

	protected void OnIconLoaded(bool success, Sprite sprite)
	{
		if (success)
		{
			this.m_icon.sprite = sprite;
		}
	}
}

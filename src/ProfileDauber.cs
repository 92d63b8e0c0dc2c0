/*
 * Shows the player's active dauber on the profile. It looks up the item's style, loads the style's
 * standard sprite asynchronously, and then swaps the loading placeholder for the dauber display.
 */
using UnityEngine;
using UnityEngine.UI;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;

public class ProfileDauber : MonoBehaviour
{
	public GameObject m_loadingObj;
	public GameObject m_dauberObj;	
	public Image m_dauberImage;
	public BPText m_dauberName;

	public void SetDauber(StoreItem item)
	{
		// A null item returns early, so the loading object stays visible.
		if ( item == null )
		{
			return;
		}
		
		DauberStyle style = BingoPop.Get().dauberController.GetStyleByName(item.inventoryName, true);
		
		BingoPop.Get().Resources.LoadSprite(style.GetStandardImagePath(),
			(bool success, Sprite sprite) => {
				if (success)
				{
					m_dauberImage.sprite = sprite;
					m_dauberName.SetText(item.GetName(true), true);
				}
				// The placeholder is swapped even if the load fails, leaving the sprite and name
				// unchanged.
				m_loadingObj.SetActive(false);
				m_dauberObj.SetActive(true);
			},
			true
		);
	}
}

using UnityEngine;
using UnityEngine.UI;

using BingoPopGame;

using Bingo.ReferenceData;


/// <summary>
/// When creating a Dynamic LTO, a "reward" widget that shows the player
/// what they are recieving.
/// </summary>
public class LTOItem : MonoBehaviour
{
	public GameObject BadgeObject;
	public BPText BadgePercent;
	public BPText BadgeSecondary;
	public BPDynamicImage ItemIcon;
	public BPText ItemTextOne;
	public BPText ItemTextTwo;
	
	/// <summary>
	/// Inits the item.
	/// </summary>
	/// <param name='_itemData'>
	/// _item data.
	/// </param>
	/// <param name='_image'>
	/// _image.
	/// </param>
	public void InitItem(RDDynamicLimitedOffer.DynamicIcon _itemData, Sprite _image)
	{
		// Sets the badge, icon and two text lines for one reward widget.
		if(_itemData.ShowBadge)
		{
			BadgeObject.SetActive (true);
			BadgePercent.SetText(_itemData.BadgeBig_Text, false, false);
			BadgeSecondary.SetText(_itemData.BadgeSmall_Text, false, false);
		}
		else
		{
			BadgeObject.SetActive (false);
		}
		
		ItemIcon.SetSprite(_image);
		
		// Text longer than 11 characters drops to font size 24. The size is never reset, so a
		// widget that is used again keeps the smaller font.
		if(_itemData.Big_Text.Length > 11)
		{
			ItemTextOne.GetComponent<Text>().fontSize = 24;
		}
		if(_itemData.Small_Text.Length > 11)
		{
			ItemTextTwo.GetComponent<Text>().fontSize = 24;
		}
		ItemTextOne.SetText(_itemData.Big_Text, false, false);
		ItemTextTwo.SetText(_itemData.Small_Text, false, false);
	}
}

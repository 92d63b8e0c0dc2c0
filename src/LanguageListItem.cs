/*
 * List row that shows one language as a button whose text and language code come from its
 * LanguageData, and reports its size from the button's sprite.
 */
using Bingo.ReferenceData;
using UnityEngine;

public class LanguageListItem : ListViewItem
{
	
    public BPButton languageButton;
    public BDLanguageSelect languageSelect;
	
	void Start()
	{
		var data = (LanguagesListView.LanguageData)this.data;
		
		if(this != null && data != null && data.languageCode != null)
		{
			languageButton.SetText(data.displayName);
			languageSelect.languageCode = data.languageCode;
		}
	}

	public override Vector2 GetSize()
	{
		// The cast throws if the button's renderer is not a SpriteRenderer. Size is sprite bounds
		// times local scale; e.g. bounds 4 by 1 at scale 0.5 gives 2 by 0.5.
		SpriteRenderer spriteRenderer = (SpriteRenderer)languageButton.GetComponent<Renderer>();
		
		return new Vector2(spriteRenderer.sprite.bounds.size.x * 
		                   spriteRenderer.transform.localScale.x,
		                   spriteRenderer.sprite.bounds.size.y * 
		                   spriteRenderer.transform.localScale.y);
	}
}

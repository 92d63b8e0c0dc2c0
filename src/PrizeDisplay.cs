/*
 * Shows one prize. Its image loads asynchronously through the resource loader, and the value and
 * secondary texts are set directly. The title changes only when a title text exists and a
 * non-empty title is given. SetPrizeEarned toggles the optional check mark and, for unearned
 * prizes, applies the configured scale and tint.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PrizeDisplay : MonoBehaviour 
{
	private const int mc_nDefaultFontSize = 50;

	public BPDynamicImage PrizeImage;
	public BPText 		  PrizeValueText;
	public BPText		  PrizeSecondaryText;
	public BPText		  PrizeTitleText;

	public GameObject	  PrizeCollectedCheckMark;

	public Vector3		  m_UnearnedScale = Vector3.one;
	public Color		  m_UnearnedColor = Color.white;

	public void SetPrizeState(string _image, string _value, string _secondaryText, string _titleText = null)
	{

		BingoPop.Get().Resources.LoadSprite(_image, PrizeImageLoaded);
		
        PrizeValueText.SetText( _value );
		PrizeSecondaryText.SetText( _secondaryText );

        if ((null != PrizeTitleText) && (!string.IsNullOrEmpty(_titleText)))
		    PrizeTitleText.SetText( _titleText );
    }

	public void SetPrizeEarned( bool _earned, bool visualizeState = false )
	{
		if( null != PrizeCollectedCheckMark )
			PrizeCollectedCheckMark.SetActive( _earned );

		if( !_earned )
		{
			this.transform.localScale = m_UnearnedScale;
			PrizeImage.image.color = m_UnearnedColor;
		}
	}
	
	/// <summary>
	/// A failed load leaves the previous sprite in place.
	/// </summary>
	private void PrizeImageLoaded(bool success, UnityEngine.Object sprite)
	{
		if(success)
			PrizeImage.SetSprite(sprite as Sprite);
	}
}

/*
 * Fills in a tip's sprite and optional label, and slides the object in from the right or out to
 * the left by one screen width.
 */
using UnityEngine;
using System;
using Velrilix.Library.Animation;
using UnityEngine.UI;

public class TipView : MonoBehaviour
{
	public BPText label;
	
	public void Configure(TipData tip)
	{	
		GetComponent<BPDynamicImage>().SetBaseSprite(tip.spritePath);
		GetComponent<Image>().SetNativeSize();
		
		// An empty label hides the text object instead of setting blank text.
		if(tip.label == string.Empty)
			label.gameObject.SetActive(false);
		else
			label.SetText(tip.label, true, false);
	}
	
	public void AnimateIn(float duration)
	{
		VelrilixAnim.Get().TranslateFrom(this.gameObject, (Vector2) transform.localPosition + new Vector2(Screen.width, 0), duration);
	}
	
	public void AnimateOut(float duration)
	{
		// The object is passed to NotifyAndDestroy once this slide finishes.
		VelrilixAnim.Get().TranslateTo(this.gameObject, (Vector2) transform.localPosition - new Vector2(Screen.width, 0), duration, delegate {
			NotifyAndDestroy.Object(gameObject);
		});
	}
}

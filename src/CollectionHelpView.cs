/*
 * Help window that shows an image from a url; Setup stores the url and Start passes it on, so
 * Setup must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionHelpView : WindowController
{
	public static string prefab = "Prefabs/CollectionEvent/CollectionHelpWindowView";
	public string url;

	public UrlSpriteRenderer urlSprite;

	public void Setup(string imageUrl)
	{
		Setup();
		this.url = imageUrl;
	}

	public override void Start ()
	{
		base.Start ();
		urlSprite.Url = url;
	}
}

/*
 * Share dialog for puzzle content. Start shrinks the icon to half scale and sizes a border pixel
 * behind it. SetupShare stores the title, description and image and wires the confirm button to
 * sharing. Sharing uses the Facebook SDK's ShareLink, connecting Facebook first when needed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System;

public class SharePuzzleWindowView : ShareWindowView
{
	public static string windowPrefab = "Prefabs/Dialogs/SharePuzzleWindowView";

	private string shareDescription;	
	private string shareImageURL;	
	private string shareTitle;
	
	public override void Start()
	{
		base.Start();
		
		iconImage.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
		pixel.SetActive(true);
		
		BPDynamicImage imageque = iconImage.GetComponent<BPDynamicImage>();
		var imageSize = imageque.image.rectTransform.rect.size;
		pixel.transform.localPosition = iconImage.transform.localPosition;
		Vector2 pixelSize = imageSize;
		// The border grows the image by imageBoarderSize on each side. A 200x200 image with a
		// border of 4 gives a 208x208 pixel, which is then halved in scale like the icon.
		pixelSize.x += imageBoarderSize*2;
		pixelSize.y += imageBoarderSize*2f;
		pixel.GetRectTransform().sizeDelta = pixelSize;
		pixel.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
	}

	public void SetupShare( string title, string description, string imageURL )
	{
		shareTitle = title;
		shareDescription = description;
		shareImageURL = imageURL;

		m_confirmButtonCallback = OnShareButtonClick;
	}

	public void OnShareButtonClick()
	{		
		if (BingoPop.Get().authenticator.IsFacebookConnected())
		{
			Share();
		}
		else
		{
			BingoPop.Get().authenticator.ConnectFacebook( delegate(bool success) {
				// The connection state is checked again rather than relying on the success flag.
				if (BingoPop.Get().authenticator.IsFacebookConnected())
				{
					Share();
				}
			});
		}
	}

	private void Share()
	{
		FB.ShareLink( 
			new Uri("https://share.example/bp"),
			shareTitle,
			shareDescription,
			new Uri( shareImageURL ),
			delegate(IShareResult result) {
				Hashtable ht = (Hashtable) MiniJSON.jsonDecode( result.RawResult );

				if (string.IsNullOrEmpty(result.Error) && ht != null && ht.ContainsKey("id") )
				{
				}
			}
		);
	}
}

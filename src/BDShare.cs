/*
 * Shares a link on Facebook using this button's title, description and image, and connects to
 * Facebook first when needed; SetShareInfo fills those fields before a click.
 */
using UnityEngine;
using System;
using System.Collections;
using Bingo.ReferenceData;

/// <summary>
/// The delegate called when the share button is clicked.
/// </summary>
public class BDShare : ButtonDelegate
{	
	public ShareWindowView shareWindowView;
	public string title;
	public string description;
	public string imageURL;

	void Start()
	{
	}

	public override void OnClick()
	{
		if (BingoPop.Get().authenticator.IsFacebookConnected())
		{
			Share();
		}
		else
		{
			// The callback checks the connection again rather than the success flag, so sharing
			// happens only if the user is connected afterwards.
			BingoPop.Get().authenticator.ConnectFacebook(delegate(bool success)
			{
				if (BingoPop.Get().authenticator.IsFacebookConnected())
				{
					Share();
				}
			});

		}
	}
		
	/// <summary>
	/// imageURL must be an absolute URI, because the Uri constructor throws on null or relative
	/// strings.
	/// </summary>
	public void Share()
	{
		Facebook.Unity.FB.ShareLink(
			new Uri("https://links.example/bp"),
			title,
			description,
			new Uri(imageURL),
			delegate(Facebook.Unity.IShareResult result) {

                var resultHash = (Hashtable)MiniJSON.jsonDecode(result.RawResult);
				if (string.IsNullOrEmpty(result.Error) &&
					resultHash != null && resultHash.ContainsKey("id"))
				{
				}
			});
	}
		
	public void SetShareInfo(string title, string description, string imageURL)
	{
		this.title = title;
		this.description = description;
		this.imageURL = imageURL;
	}
}

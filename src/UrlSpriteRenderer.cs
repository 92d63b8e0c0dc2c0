using System;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Web;

/// <summary>
/// Shows the image at a URL: setting Url downloads it into the Image on this object, then calls
/// onComplete.
/// </summary>
public class UrlSpriteRenderer : MonoBehaviour
{
	public Action onComplete;

	private string m_url;
	private VelrilixImageCacher m_imageCacher = new VelrilixImageCacher();

	public string Url
	{
		get { return m_url; }
		set
		{
			m_url = value;
			m_imageCacher.DownloadImage(value, (success, sprite) =>
			{
				// The object may be gone by the time the download ends.
				if (this == null)
				{
					return;
				}
				if (success && value == m_url)
				{
					GetComponent<Image>().sprite = sprite;
				}
				if (onComplete != null)
				{
					onComplete();
				}
			});
		}
	}
}

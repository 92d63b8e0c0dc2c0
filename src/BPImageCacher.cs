/*
 * Downloads images by URL with WWW, turns each one into a sprite and caches it in a dictionary
 * keyed by URL, so requests for a URL that is already downloading share one download.
 * DownloadImage and DownloadImages both start DoDownloadImages through
 * VelrilixSubroutineController. That coroutine skips cached URLs and runs DoDownloadImage for the
 * rest. While a download runs, its URL sits in pendingDownloads along with every completion
 * callback. When it ends, the sprite is cached, the entry is removed and each callback gets the
 * success flag. ClearCache destroys the cached textures and empties both dictionaries, and
 * OnDestroy calls it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Velrilix.Core;

public class BPImageCacher : MonoBehaviour 
{
	/// <summary>
	/// Sprites are added only after a download succeeds, and ClearCache destroys their textures.
	/// </summary>
	public Dictionary< string, Sprite > cachedImages = new Dictionary<string, Sprite>();
	public Dictionary< string, PendingDownload > pendingDownloads = new Dictionary<string, PendingDownload>();

	public void DownloadImage( string url, System.Action< bool > onComplete, float pixelsPerUnit = 100 )
	{
		DownloadImages( new List<string>{ url }, onComplete, pixelsPerUnit );
	}

	public void DownloadImages( List< string > urls, System.Action< bool > onComplete, float pixelsPerUnit = 100 )
	{
		VelrilixSubroutineController.StartCoroutine( DoDownloadImages( urls, onComplete, pixelsPerUnit ) );
	}

	public void ClearCache()
	{
		foreach ( Sprite sprite in cachedImages.Values )
		{
			if ( sprite != null && sprite.texture != null )
				Destroy( sprite.texture );
		}

		cachedImages.Clear();
		pendingDownloads.Clear();
	}

	public bool isDownloading( string url )
	{
		return pendingDownloads.ContainsKey( url );
	}

	private IEnumerator DoDownloadImage( string url, System.Action< bool > onComplete, float pixelsPerUnit = 100 )
	{
		bool success = true;
		
		// A second request for a URL that is still downloading adds its callback to the existing
		// entry and waits until that entry is removed. The first coroutine then calls every
		// callback, so this one ends without calling any.
		if ( pendingDownloads.ContainsKey( url ) )
		{
			pendingDownloads[ url ].onCompleteCBs.Add( onComplete );
			while ( pendingDownloads.ContainsKey( url ) )
				yield return null;
			
			yield break;
		}
		
		PendingDownload newDownload = new PendingDownload();
		newDownload.www = new WWW( url );
		newDownload.onCompleteCBs.Add( onComplete );
		
		pendingDownloads.Add( url, newDownload );

		// The loop ends when the download completes or as soon as an error is reported.
		while ( !newDownload.www.isDone && String.IsNullOrEmpty( newDownload.www.error ) )
		{
			yield return null;
		}
		
		Sprite sprite = null;
		Texture2D texture = null;
		
		try
		{
			// A texture is built only when no error was reported.
			if ( String.IsNullOrEmpty( newDownload.www.error ) )
			{
				texture = newDownload.www.texture;
				sprite = Sprite.Create( texture, new Rect( 0, 0, texture.width, texture.height ), new Vector2( .5f, .5f ), pixelsPerUnit );
			}
			else
			{
				// Throwing sends the error case into the same catch block as a failure in
				// Sprite.Create, so both paths log, destroy any texture and set success to false.
				throw new Exception( "Image downloading failed, Error Message: " + newDownload.www.error );
			}
		}
		catch
		{
			Debug.Log( "Download Failed: " + url );
			if ( texture != null )
				Destroy( texture );
			
			success = false;
		}
		
		if ( sprite != null )
		{
			cachedImages.Add( url, sprite );
		}
		
		// The entry is removed before the callbacks run, so waiting coroutines for the same URL
		// can finish and isDownloading already returns false inside the callbacks.
		pendingDownloads.Remove( url );

		foreach ( System.Action< bool > cb in newDownload.onCompleteCBs )
			if ( cb != null )
				cb( success );
		
		newDownload.www.Dispose();
		newDownload.www = null;
	}

	/// <summary>
	/// The public methods always pass true. In that mode each URL gets its own coroutine and
	/// onComplete fires once per URL. With false, URLs download one after another and
	/// onComplete(true) fires once at the end, even if some downloads failed.
	/// </summary>
	private IEnumerator DoDownloadImages( List< string > urls, System.Action< bool > onComplete, float pixelsPerUnit = 100, bool callCompletionOnEachDownload = true )
	{
		foreach( string url in urls )
		{
			// In per-download mode, URLs already cached report true at once; URLs already
			// downloading join the running download and report its outcome.
			if ( !cachedImages.ContainsKey( url ) )
			{
				if ( callCompletionOnEachDownload )
				{
					VelrilixSubroutineController.StartCoroutine( DoDownloadImage( url, onComplete, pixelsPerUnit ) );
				}
				else
				{
					yield return DoDownloadImage( url, null, pixelsPerUnit );
				}
			}
			else if ( callCompletionOnEachDownload && onComplete != null )
			{
				onComplete( true );
			}
		}

		if ( !callCompletionOnEachDownload && onComplete != null )
		{
			onComplete( true );
		}
	}

    /// <summary>
    /// Clearing here destroys the textures this cacher created when the component itself is
    /// destroyed.
    /// </summary>
    public void OnDestroy()
    {
        ClearCache();
    }
}

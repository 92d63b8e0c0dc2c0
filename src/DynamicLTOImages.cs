/*
 * Downloads images from URLs one after another, turns each into a sprite and caches it by URL in
 * static collections that every instance shares. pendingDownloads marks URLs in flight so that two
 * coroutines never fetch the same URL at once. Destroying any instance clears the shared cache.
 */
using System.Collections;
using System.Collections.Generic;
using Velrilix;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Linq;
using Velrilix.Core;

public class DynamicLTOImages : MonoBehaviour
{
    public static Dictionary<string, Sprite> cachedImages = new Dictionary<string, Sprite>();
    public static List<string> pendingDownloads = new List<string>();

    public static void clearCache()
    {
        foreach (Sprite mySprite in cachedImages.Values)
        {
            if (mySprite != null)
            {
                if (mySprite.texture != null)
                {
                    // Destroys the textures so their memory is freed. Any sprite still in use
                    // after this loses its image.
                    GameObject.Destroy(mySprite.texture); 
                }
            }
        }

        cachedImages.Clear();
        pendingDownloads.Clear();
    }

        public void downloadImages(List<string> urls, Action onComplete)
    {       
        VelrilixSubroutineController.StartCoroutine(DownloadImage(urls, onComplete));
    }

    public bool isDownloading(string url)
    {
        return pendingDownloads.Contains(url);
    }

    IEnumerator DownloadImage(List<string> urls, Action onComplete)
    {
        foreach (string url in urls)
        {
            if (!cachedImages.ContainsKey(url))
            {
                // A URL that another coroutine is already fetching is skipped rather than waited
                // for, so onComplete can run before that image is cached.
                if (!isDownloading(url))
                {
                    pendingDownloads.Add(url);

                    WWW www = new WWW(url);
                    // Polls once per frame until the request finishes or reports an error.
                    while (!www.isDone && string.IsNullOrEmpty(www.error))
                    {
                        yield return null;
                    }

                    // Failed URLs are not cached, so a later call will try them again.
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        pendingDownloads.Remove(url);
                        www.Dispose();
                        continue;
                    }

                    Sprite mySprite = null;
                    Texture2D myTexture = null;

                    try
                    {
                        myTexture = www.texture;
                        // The sprite covers the whole texture with its pivot at the centre. For a
                        // 256x128 texture, the rect is (0, 0, 256, 128).
                        mySprite = Sprite.Create(myTexture, new Rect(0, 0, myTexture.width, myTexture.height), new Vector2(0.5f, 0.5f));
                        mySprite.name = this.name;
                    }
                    catch
                    {
                        // If the sprite could not be built, the texture is freed and nothing is
                        // cached. The URL is still removed from pendingDownloads below.
                        if (myTexture != null)
                        {
                            GameObject.Destroy(myTexture);
                        }
                    }

                    if (mySprite != null)
                    {
                        cachedImages.Add(url, mySprite);
                    }

                    pendingDownloads.Remove(url);
                    www.Dispose();
                    www = null;
                }
            }
        }
        // Runs once after every URL has been handled, whether or not each download succeeded.
        onComplete.Invoke();
                
        yield break;
    }

    public void OnDestroy()
    {
        DynamicLTOImages.clearCache();

    }
}

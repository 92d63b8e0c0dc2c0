/*
 * Sprites are cached by URL across every cacher instance. A cached URL answers at once,
 * synchronously. An uncached one is fetched in a coroutine, made into a sprite covering the whole
 * texture, stored, then reported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core;

namespace Velrilix.Library.Web
{
	/// <summary>
	/// Downloads images over HTTP as sprites; each URL is fetched once and its sprite kept for
	/// every later request.
	/// </summary>
	public class VelrilixImageCacher
	{
		/// <summary>
		/// Static, so every instance shares it; nothing here removes entries, so each sprite stays
		/// for the process's life.
		/// </summary>
		private static Dictionary<string, Sprite> s_sprites = new Dictionary<string, Sprite>();

		public void DownloadImage(string url, Action<bool, Sprite> onComplete, float pixelsPerUnit = 100f)
		{
			Sprite sprite;
			// The null check comes first because Dictionary.TryGetValue throws on a null key.
			if (url != null && s_sprites.TryGetValue(url, out sprite))
			{
				onComplete(true, sprite);
				return;
			}
			if (string.IsNullOrEmpty(url))
			{
				onComplete(false, null);
				return;
			}
			// Two calls for the same uncached URL before the first finishes each download it, and
			// the later sprite replaces the earlier.
			VelrilixSubroutineController.StartCoroutine(Download(url, onComplete, pixelsPerUnit));
		}

		private IEnumerator Download(string url, Action<bool, Sprite> onComplete, float pixelsPerUnit)
		{
			WWW www = new WWW(url);
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning("VelrilixImageCacher: download failed for " + url + ": " + www.error);
				onComplete(false, null);
				yield break;
			}

			Texture2D texture = www.texture;
			// The pivot is the centre; a 256-pixel-wide texture at 100 pixels per unit is 2.56
			// units wide.
			Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
			s_sprites[url] = sprite;
			onComplete(true, sprite);
		}
	}
}

/*
 * Swaps the mouse cursor for textures loaded through the game's resource system, caching each
 * loaded texture by path. A flag turns all cursor changes off: CheckPlatform clears it, and
 * SetCursor then does nothing until EnableCustomCursor(true).
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public static class BPCursor
{		
	private static Dictionary<string, Texture2D> cursorTextures = new Dictionary<string, Texture2D>();
	/// <summary>
	/// Hot spot offset in pixels from the texture's top-left corner.
	/// </summary>
	private static Vector2 hotSpot = new Vector2(25, 5);
	private static bool bCustomCursorEnabled = true;

	public static void CheckPlatform()
	{
		EnableCustomCursor(false);
	}

	public static void EnableCustomCursor(bool value)
	{
		bCustomCursorEnabled = value;
	}
	
	public static void SetCursor(string cursorPath = null)
	{
		if (!bCustomCursorEnabled)
		{
			return;
		}
		
		//Clear the cursor if there is no path
		if (string.IsNullOrEmpty(cursorPath)) {
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		}
		else {
			LoadCursorTexture(cursorPath, (loaded => {
				if (loaded) {
					Cursor.SetCursor(cursorTextures[cursorPath], hotSpot, CursorMode.Auto); 
				}
			}));
		}
	}

	private static void LoadCursorTexture(string cursorDir, Action<bool> onLoaded)
	{
		// A failed load is not cached, so a later call retries it; when BingoPop is absent, only
		// an already cached texture counts as loaded.
		if (!cursorTextures.ContainsKey(cursorDir) && BingoPop.Get() != null) {
			BingoPop.Get().Resources.LoadTexture2D(cursorDir, ((success, tex) => {
				if (success) {
					cursorTextures.Add(cursorDir, tex);
				}
				if (onLoaded != null) {
					onLoaded(success);
				}
			}));
		} else {
			onLoaded(cursorTextures.ContainsKey(cursorDir));
		}
	}
}

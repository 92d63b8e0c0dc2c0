/*
 * Draws the splash texture with IMGUI, scaled by the larger of the width and height ratios so it
 * covers the screen at its own aspect ratio, centred so any overflow is cropped equally on both
 * sides.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenDrawer : MonoBehaviour
{
	public Texture2D splashScreenTexture = null;

	void OnGUI()
	{
		float xScale = (float)Screen.width / splashScreenTexture.width;
		float yScale = (float)Screen.height / splashScreenTexture.height;

		float scale = Mathf.Max(xScale,yScale);
		Vector2 drawSize = new Vector2(splashScreenTexture.width, splashScreenTexture.height) * scale;

		Vector2 moveOffest = -(drawSize-new Vector2(Screen.width, Screen.height))/2f;

		GUI.DrawTexture(new Rect(moveOffest.x, moveOffest.y, drawSize.x, drawSize.y),splashScreenTexture);
	}
}

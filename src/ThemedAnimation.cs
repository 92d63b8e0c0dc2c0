/*
 * Reskins an animated sprite for the current theme. SetSpriteSheetName loads every sprite under
 * the theme's sprite sheet path, and each LateUpdate, after the Animator has set its frames,
 * replaces each child renderer's sprite with the loaded one of the same name.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ThemedAnimation : MonoBehaviour
{
	public string spriteSheetThemesPath;
	public string spriteSheetName;
	public Animator animator;
	
	private List<Sprite> subSprites = new List<Sprite>();
	
	private void Start()
	{
		//Ensure there is a trailing '/' at the end for themed paths
		if (spriteSheetThemesPath[spriteSheetThemesPath.Length - 1] != '/') {
			spriteSheetThemesPath += "/";
		}
	}

	private void LateUpdate() {
		if (subSprites != null) {
			SpriteRenderer[] renderedSprites = GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer renderedSprite in renderedSprites) {
				// A frame named frame_03 set by the Animator is swapped for the themed frame_03
				// when one has loaded, otherwise it is left unchanged.
				string renderNameTarget = renderedSprite.sprite.name;
				foreach (Sprite sprite in subSprites) {
					if (sprite.name == renderNameTarget) {
						renderedSprite.sprite = sprite;
						break;
					}
				}
			}
		}
	}
	
	protected void ThemeChanged(object sender, object key, string theme, string oldTheme)
	{
		SetSpriteSheetName(theme);
	}

	public void SetSpriteSheetName(string theme)
	{
		List<string> assetPaths = BingoPop.Get().Resources.GetAssetPathsMatching(spriteSheetThemesPath + theme + "/" + spriteSheetName);
		// The list is cleared at once and refilled as loads finish, so until then the frames stay
		// untouched.
		subSprites.Clear();

		foreach(string path in assetPaths)
		{
			BingoPop.Get().Resources.LoadSprite(path, (success, sprite) => {
				if(success) {
					subSprites.Add(sprite);
				}
			});
		}
	}
}

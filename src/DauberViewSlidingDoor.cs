/*
 * Dauber view with a cover image. When the style supplies a "cover_image" path, the sprite is
 * loaded first and base setup runs only in the load callback. The view is always shown without
 * animation.
 */
using UnityEngine.UI;

public class DauberViewSlidingDoor : DauberView
{
	public Image CoverSprite;

	public static string DauberViewPrefab = "Prefabs/Daubs/dauberViewSlidingDoor";

	public static string cover_image_key = "cover_image";

	public override void Setup(DauberStyle style, System.Action onSetupComplete = null)
	{
		if (style.m_DauberImagePaths.ContainsKey(cover_image_key))
		{
			SetCoverSprite(style.m_DauberImagePaths[cover_image_key], delegate
			{
				base.Setup(style, onSetupComplete);
			});
		}
		else
		{
			base.Setup(style, onSetupComplete);
		}
		// Runs right after the sprite load starts, so it may run before the deferred base.Setup
		// has run.
		base.gameObject.SetActive(false);
	}

	public override void Show(bool useAnimation)
	{
		base.Show(useAnimation: false);
	}

	private void SetCoverSprite(string spritePath, System.Action imageLoaded)
	{
		BingoPop.Get().Resources.LoadSprite(spritePath, delegate(bool success, UnityEngine.Sprite sprite)
		{
			if (success)
			{
				CoverSprite.sprite = sprite;
			}
			// The callback fires even when the load fails, so setup completes without a cover.
			if (imageLoaded != null)
			{
				imageLoaded();
			}
		});
	}
}

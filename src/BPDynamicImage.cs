/*
 * Loads sprites by resource path into this object's Image through the game's resource loader,
 * starting with resourcePath in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class BPDynamicImage : MonoBehaviour
{
	public UnityEngine.UI.Image image;
	public string resourcePath;
	public Sprite baseSprite;

	private bool loaded = false;

	void Awake()
	{
		image = gameObject.GetComponent<UnityEngine.UI.Image>();
		if(!string.IsNullOrEmpty(resourcePath))
		{
			SetBaseSprite(resourcePath);
		}
	}

	public string GetResourceName()
	{
		if(image.sprite == null)
		{
			return string.Empty;
		}
		return image.sprite.name;
	}

	public void SetSprite(Sprite sprite)
	{
		image.sprite = sprite;
	}

	public void SetBaseSprite(string path, bool outOfDateAcceptable = false, bool setNativeSize = false)
	{
        // Without the resource service the call returns silently and keeps the current sprite and
        // resourcePath.
        if(null == BingoPop.Get() || null == BingoPop.Get().Resources)
        {
            return;
        }
        BingoPop.Get().Resources.LoadSprite(path, (success, sprite) =>
        {
            // Only a successful load changes the image and resourcePath; a success with a null
            // sprite is logged and still clears the image.
            if (success)
            {
                if (sprite == null)
                {
                    Debug.Log("Nonsprite loaded into BPDynamicImage: " + path);
                }
                image.sprite = sprite;
                resourcePath = path;
                if (setNativeSize)
                {
                    image.SetNativeSize();
                }
            }
        }, outOfDateAcceptable);
	}
}

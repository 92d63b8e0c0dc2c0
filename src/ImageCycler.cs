using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows its sprites one after another in its image, each for the interval. AddImage loads one
/// more sprite through the game's resources and joins it to the cycle.
/// </summary>
public class ImageCycler : MonoBehaviour
{
	public Image image;
	public Sprite[] sprites = new Sprite[0];
	public float interval = 1f;

	private int m_index;
	private float m_time;

	public void AddImage(string spritePath)
	{
		BingoPop.Get().Resources.LoadSprite(spritePath, (success, sprite) =>
		{
			if (success)
			{
				System.Array.Resize(ref sprites, sprites.Length + 1);
				sprites[sprites.Length - 1] = sprite;
				if (sprites.Length == 1)
				{
					image.sprite = sprite;
				}
			}
		});
	}

	private void Update()
	{
		if (image == null || sprites.Length == 0)
		{
			return;
		}
		m_time += Time.deltaTime;
		if (m_time >= interval)
		{
			m_time = 0f;
			m_index = (m_index + 1) % sprites.Length;
			image.sprite = sprites[m_index];
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows its sprites one after another in its image, each for the interval.
/// </summary>
public class ImageCycler : MonoBehaviour
{
	public Image image;
	public Sprite[] sprites = new Sprite[0];
	public float interval = 1f;

	private int m_index;
	private float m_time;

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

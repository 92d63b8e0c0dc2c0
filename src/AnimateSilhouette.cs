/*
 * Gives every listed image one shared silhouette material, then copies Amount into that material's
 * _DesatAmount property each frame, so animating Amount animates the effect on all of them
 * together.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimateSilhouette : MonoBehaviour
{
	public Image[] images;
	public float Amount;

	private Material m_mat;

	private void Start()
	{
		m_mat = new Material(Shader.Find("Custom UI/Silhouette"));
		for (int x = 0; x < images.Length; ++x)
		{
			images[x].material = m_mat;
		}
	}

	private void Update()
	{
		for (int x = 0; x < images.Length; ++x)
		{
			images[x].material.SetFloat("_DesatAmount", Amount);
		}
	}
}

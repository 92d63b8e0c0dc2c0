/*
 * Sizes a foreground bar as a fraction of the background width captured in Awake, with an optional
 * percent label.
 */
using UnityEngine;

public class ProgressMeterView : MonoBehaviour 
{
	public BPDynamicImage progressBackground;
	public BPDynamicImage progressForeground;
	public BPText percentText;

	private float totalWidth;

	void Awake()
	{
		totalWidth = progressBackground.GetRectTransform().rect.width;
	}

	public void UpdateProgress(float progress)
	{
		// Progress is a fraction: 0.5 on a 400-wide background gives width 200 and "50.0%".
		float newWidth = totalWidth * progress;
		progressForeground.GetRectTransform().sizeDelta = new Vector2(newWidth, progressForeground.GetRectTransform().sizeDelta.y);
		
		if (percentText != null)
		{
			string text = (progress * 100).ToString("F1") + "%";
			percentText.SetText(text);
		}

	}
}

/*
 * Shows one checkpoint segment of the farm progress bar: its icon, an optional banner, a slider
 * that eases toward the target progress, and a completion marker once the segment is full.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressLineView : MonoBehaviour
{
	public Image m_checkPointImage;
	public Slider m_progressBar;
	public GameObject m_checkPointCompletionMarker;
	public GameObject m_banner;

	private float m_currentProgress;

	public void Setup( string spritePath, bool showBanner )
	{
		BingoPop.Get().Resources.LoadSprite( spritePath, OnSpriteLoaded );
		m_banner.SetActive( showBanner );
	}

	public void Update()
	{ 
		// Each frame the slider covers a deltaTime-sized share of the remaining gap; at 60 frames
		// per second that is about one sixtieth of the gap.
		m_progressBar.value = Mathf.Lerp(m_progressBar.value, m_currentProgress, Time.deltaTime);
		// Near 1, and only when the target is full, the slider snaps to exactly 1 and the marker
		// is shown.
		if(
		    VelrilixMath.AlmostEqual(m_progressBar.value,1f)
		    && m_currentProgress >= 1
		  )
		{
			m_progressBar.value = 1f;
			m_checkPointCompletionMarker.SetActive( true );
		}
	}

	public void SetProgress(float progress, bool shouldAnimate = false)
	{
		m_currentProgress = progress;

		if ( m_currentProgress >= 1f )
		{
			m_checkPointCompletionMarker.SetActive( true );
		}
		// Without animation the slider jumps straight to the value; otherwise Update eases it
		// there.
		if(!shouldAnimate)
		{
			m_progressBar.value = progress;
		}
	}

	private void OnSpriteLoaded(bool success, Sprite sprite)
	{
		if(success)
		{
			m_checkPointImage.sprite = sprite;
		}
		else
		{
			Debug.LogError("Error loading sprite for progress line view.");
		}
	}
}

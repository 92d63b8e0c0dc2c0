using UnityEngine;
using Velrilix.Library.Animation;
using UnityEngine.UI;

public class ScaleAndFade : MonoBehaviour
{
	public Vector2 m_startScale = Vector3.zero;
	public Vector2 m_endScale = Vector3.zero;
	public float m_startAlpha = 1;
	public float m_endAlpha = 0;

	public float m_delayBeforeStart = 1f;
	public float m_animationTime = 1f;
	private Image m_img;
	private bool m_fadeFinished = false;
	private bool m_scaleFinished = false;

	//using an object per class since each instance is per circle
	private object m_lock = new object();

	// Use this for initialization
	void Start()
	{
		m_img = gameObject.GetComponent<Image>();

		if(null == m_img)
		{
			// With no Image on this object, the whole object is removed at once and nothing
			// animates.
			Destroy(gameObject);
			return;
		}

		Color newColor = m_img.color;
		newColor.a = m_startAlpha;
		Color endColor = m_img.color;
		endColor.a = m_endAlpha;
		Color destroyColor = m_img.color;
		destroyColor.a = 0;
		// The image is fully transparent during m_delayBeforeStart; the fade then sets
		// m_startAlpha when it begins.
		m_img.color = destroyColor;

		// Only x and y come from the Vector2 fields; z scale stays at 1. Scale and fade share the
		// same duration and delay.
		VelrilixAnim.Get().Scale(m_img.gameObject, new Vector3(m_startScale.x, m_startScale.y, 1), new Vector3(m_endScale.x, m_endScale.y, 1), m_animationTime, OnImageScaled, m_delayBeforeStart);
		VelrilixAnim.Get().ChangeColor( m_img, newColor, endColor, m_animationTime, OnImageFadeOut, m_delayBeforeStart );
	}

	/// <summary>
	/// This will be called twice once for scale and once for fade. After the second call it will destroy the component
	/// and the parent gameobject 
	/// </summary>
	private void OnImageScaled()
	{
		//locking since both animations could finish at nearly the exact same time
		lock(m_lock)
		{
			m_scaleFinished = true;
			if ( m_scaleFinished && m_fadeFinished )
			{
				UnityEngine.GameObject.Destroy( gameObject );
			}
		}
	}
    
	private void OnImageFadeOut()
	{
		//locking since both animations could finish at nearly the exact same time
		lock(m_lock)
		{
			m_fadeFinished = true;
			if ( m_scaleFinished && m_fadeFinished  )
			{
				UnityEngine.GameObject.Destroy( gameObject );
			}
		}
	}
}

/*
 * Bobs a UI element up and down around its starting anchored height.
 */
using System;
using UnityEngine;

public class VisualHover : MonoBehaviour 
{
	public float m_LoopDuration;
	public float m_MaxHeightDifference;
	private float m_baseHeight;
	RectTransform m_rect;
	float m_offset;
	Vector2 m_anchored;

	// Use this for initialization
	void Start () 
	{
		// A random phase from 0 to 1 radian lets several hovering elements drift apart in time.
		m_offset = UnityEngine.Random.value;		
		m_rect = GetComponent<RectTransform>();
		m_anchored = m_rect.anchoredPosition;
		m_baseHeight = m_rect.anchoredPosition.y;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The amplitude is m_LoopDuration × m_MaxHeightDifference; with 1 and 10 the height swings
		// 10 units each way, with a period of about 2π seconds.
		m_anchored.y = m_baseHeight +  m_LoopDuration * Mathf.Sin(m_offset + Time.timeSinceLevelLoad) * m_MaxHeightDifference;
		m_rect.anchoredPosition = m_anchored;
	}
}

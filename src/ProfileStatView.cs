/*
 * Fills one title and value row in the profile window's stat list.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileStatView : MonoBehaviour
{
	public BPText m_title;
	public BPText m_value;

	public void SetText(string title, string value)
	{
		m_title.SetText(title, true);
		m_value.SetText(value, true);
	}
}

/*
 * Panel entry that shows an icon and a value formatted with group separators, such as 12,345 in an
 * English culture.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeftPanelCollectionObject : MonoBehaviour {

    public Image m_icon;
    public BPText text;

	public void SetupPanel(string type, Sprite icon)
	{
        m_icon.sprite = icon;
	}
	
	public void SetValue(int value)
	{
        text.SetText(value.ToString("N0"), false, false);
	}
}

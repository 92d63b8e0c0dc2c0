using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;

/// <summary>
/// Keeps the open dialogs and their dimming overlays in the order they opened; the last one is
/// on top. Back-button handlers ask it whether their object is in front of every overlay.
/// </summary>
public class OverlayManager
{
	private List<GameObject> m_overlays = new List<GameObject>();
	private List<DialogView> m_dialogs = new List<DialogView>();

	/// <summary>
	/// Puts the overlay on top, fading its image in over the duration.
	/// </summary>
	public void RegisterOverlay(GameObject overlay, float animationDuration)
	{
		m_overlays.Remove(overlay);
		m_overlays.Add(overlay);

		Image image = overlay.GetComponent<Image>();
		if (image != null && animationDuration > 0f)
		{
			Color color = image.color;
			VelrilixAnim.Get().AddAnimation(VelrilixAnim.Get().GenerateChangeColor(image, new Color(color.r, color.g, color.b, 0f), color, animationDuration));
		}
	}

	public void UnregisterOverlay(GameObject overlay, float animationDuration, string dialogName)
	{
		if (!m_overlays.Remove(overlay))
		{
			Debug.Log("OverlayManager: overlay of " + dialogName + " was not registered");
		}
	}

	public void RegisterDialog(DialogView dialog)
	{
		m_dialogs.Remove(dialog);
		m_dialogs.Add(dialog);
	}

	public void UnregisterDialog(DialogView dialog)
	{
		m_dialogs.Remove(dialog);
	}

	public bool IsTopDialog(DialogView dialog)
	{
		m_dialogs.RemoveAll(d => d == null);
		return m_dialogs.Count > 0 && m_dialogs[m_dialogs.Count - 1] == dialog;
	}

	/// <summary>
	/// True when no overlay is showing, or the object belongs to the dialog of the top overlay.
	/// </summary>
	public bool IsObjectInFrontOfAllOverlays(GameObject obj)
	{
		m_overlays.RemoveAll(o => o == null || !o.activeInHierarchy);
		if (m_overlays.Count == 0)
		{
			return true;
		}

		GameObject top = m_overlays[m_overlays.Count - 1];
		Transform dialogRoot = (top.transform.parent != null) ? top.transform.parent : top.transform;
		return obj != top && obj.transform.IsChildOf(dialogRoot);
	}
}

using UnityEngine;
using Velrilix.Core;

/// <summary>
/// Counts the open dialogs and tells the front-most dialog layer (the nearest z of an open
/// dialog), so HUD items can sit just in front of it.
/// </summary>
public class DialogManager : VelrilixController
{
	public int DialogCount()
	{
		return Object.FindObjectsOfType<DialogView>().Length;
	}

	public float highestLayer
	{
		get
		{
			float layer = 0f;
			foreach (DialogView dialog in Object.FindObjectsOfType<DialogView>())
			{
				layer = Mathf.Min(layer, dialog.transform.position.z);
			}
			return layer;
		}
	}
}

// Stands in for the Unity engine: UnityEngine.UI.Mask. Nothing is drawn, so nothing is clipped; it is
// turned on and off like any behaviour.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour
	{
	}
}

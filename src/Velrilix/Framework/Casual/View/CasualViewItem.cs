using UnityEngine;

namespace Velrilix.Framework.Casual.View
{
	/// <summary>
	/// Base of the parts a view is made of (a card area, a call ball, a goal row).
	/// </summary>
	public class CasualViewItem : MonoBehaviour
	{
	}
}

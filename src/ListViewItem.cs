using UnityEngine;

/// <summary>
/// One row of a ListView: the list sets its index, the entry it shows (data) and the view that
/// owns it (parent); GetSize is the room the row takes in the list.
/// </summary>
public class ListViewItem : MonoBehaviour
{
	public int index;
	public object data;
	public MonoBehaviour parent;

	public virtual Vector2 GetSize()
	{
		return this.GetRectTransform().rect.size;
	}
}

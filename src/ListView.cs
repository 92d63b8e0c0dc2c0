using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of prefab rows built from GetList: the entries FilteredVisibleItems keeps each get a
/// row (InstantiateListViewItem), laid out one after another under this object, down the list or
/// across it when horizontal. The list is built at Start and again on RefreshListView, or on the
/// next frame once listRefreshScheduled is set.
/// </summary>
public abstract class ListView : MonoBehaviour
{
	public bool horizontal;
	public List<ListViewItem> items = new List<ListViewItem>();
	protected bool listRefreshScheduled;

	public abstract List<object> GetList();

	public abstract string PrefabPath();

	protected virtual void Start()
	{
		RefreshListView();
	}

	protected virtual void Update()
	{
		if (listRefreshScheduled)
		{
			RefreshListView();
		}
	}

	protected virtual void OnDestroy()
	{
	}

	public void RefreshListView()
	{
		listRefreshScheduled = false;
		List<object> list = GetList();
		UpdateLayout(FilteredVisibleItems(list != null ? list : new List<object>()));
	}

	protected virtual List<object> FilteredVisibleItems(List<object> list)
	{
		return list;
	}

	/// <summary>
	/// Replaces the rows with one per entry and places them end to end; the list's rect is sized
	/// to hold them.
	/// </summary>
	protected virtual void UpdateLayout(List<object> list)
	{
		foreach (ListViewItem old in items)
		{
			if (old != null)
			{
				Destroy(old.gameObject);
			}
		}
		items.Clear();

		float offset = 0f;
		for (int i = 0; i < list.Count; i++)
		{
			ListViewItem item = InstantiateListViewItem(i, list[i]);
			if (item == null)
			{
				continue;
			}
			item.transform.SetParent(transform, false);
			Vector2 size = item.GetSize();
			item.transform.localPosition = horizontal ? new Vector3(offset + size.x / 2f, 0f, 0f) : new Vector3(0f, -offset - size.y / 2f, 0f);
			offset += horizontal ? size.x : size.y;
			items.Add(item);
		}

		RectTransform rect = transform as RectTransform;
		if (rect != null)
		{
			rect.sizeDelta = horizontal ? new Vector2(offset, rect.sizeDelta.y) : new Vector2(rect.sizeDelta.x, offset);
		}
	}

	protected virtual ListViewItem InstantiateListViewItem(int index, object item)
	{
		GameObject prefab = Resources.Load<GameObject>(PrefabPath());
		if (prefab == null)
		{
			Debug.LogWarning("ListView: no prefab at " + PrefabPath());
			return null;
		}

		ListViewItem listViewItem = Instantiate(prefab).GetComponent<ListViewItem>();
		listViewItem.index = index;
		listViewItem.data = item;
		listViewItem.parent = this;
		return listViewItem;
	}
}

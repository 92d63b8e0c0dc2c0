using System.Collections.Generic;
using System.Collections.Specialized;

/// <summary>
/// A ListView over an ObservableCollection: its rows are the collection's items, and any change
/// to the collection schedules a rebuild for the next frame. A view with no collection yet (null)
/// shows no rows.
/// </summary>
public abstract class ObservableCollectionView<T> : ListView
{
	private ObservableCollection<T> m_collection;

	public abstract ObservableCollection<T> GetObservableCollection();

	public override List<object> GetList()
	{
		ObservableCollection<T> collection = GetObservableCollection();
		if (collection != m_collection)
		{
			if (m_collection != null)
			{
				m_collection.CollectionChanged -= OnCollectionChanged;
			}
			m_collection = collection;
			if (m_collection != null)
			{
				m_collection.CollectionChanged += OnCollectionChanged;
			}
		}
		return (collection != null) ? ListHelper.CastToObjectList(collection) : new List<object>();
	}

	protected override void OnDestroy()
	{
		if (m_collection != null)
		{
			m_collection.CollectionChanged -= OnCollectionChanged;
			m_collection = null;
		}
		base.OnDestroy();
	}

	private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		listRefreshScheduled = true;
	}
}

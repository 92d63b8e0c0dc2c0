using System.Collections.Generic;

/// <summary>
/// A list that raises CollectionChanged (System.Collections.Specialized event args) when items
/// are added, removed, replaced, moved or cleared; list views and gifting/leaderboard screens
/// follow their data through it.
/// </summary>
public class ObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
{
	/// <summary>
	/// A copy of the items, in order.
	/// </summary>
	public List<T> ToList()
	{
		return new List<T>(this);
	}
}

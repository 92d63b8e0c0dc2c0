/*
 * Obsolete interface exposing a collection-changed event of the Specialized handler type.
 */
using System;
using System.Collections.Specialized;

namespace GARTARA
{
	[Obsolete]
	public interface INotifyCollectionChanged
	{
		event NotifyCollectionChangedEventHandler CollectionChanged;
	}
}

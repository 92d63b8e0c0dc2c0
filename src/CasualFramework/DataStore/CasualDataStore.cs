using Velrilix.Framework.Casual;
using Velrilix.Library.ReferenceData;

namespace CasualFramework.DataStore
{
	/// <summary>
	/// A data store whose model holds the casual framework's depots.
	/// </summary>
	public class CasualDataStore<T> : DataStore<T> where T : CasualDataStoreModel, new()
	{
	}
}

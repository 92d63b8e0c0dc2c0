/*
 * Reads the RemoteBundles entity of the casual data store on every call and returns a new
 * dictionary. Callers can add or remove entries in it without changing the store.
 */
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.AssetBundles
{
	/// <summary>
	/// The asset bundles the reference data lists, by bundle name.
	/// </summary>
	public class RemoteBundles : DepotController
	{
		public RemoteBundles(DataStoreController controller) : base(controller) { }

		private DepotEntity<RDRemoteBundle> m_RemoteBundles { get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).RemoteBundles; } }

		public Dictionary<string, RDRemoteBundle> GetAssetBundles()
		{
			Dictionary<string, RDRemoteBundle> bundles = new Dictionary<string, RDRemoteBundle>();
			foreach (RDRemoteBundle bundle in m_RemoteBundles.GetDocuments())
			{
				// Assignment through the indexer means a repeated reference keeps the last
				// document instead of throwing.
				bundles[bundle.reference] = bundle;
			}
			return bundles;
		}
	}
}

/*
 * Sets up a data store controller whose store is a CasualDataStore. Its default provider reads
 * from the local "ReferenceData" resources, and its network provider uses the host URL and
 * web-send callback passed to the constructor.
 */
using Velrilix.Library.ReferenceData;
using Velrilix.Library.ReferenceData.DataProviders;

namespace Velrilix.Framework.Casual
{
	public class CasualDataStoreController : DataStoreController
	{
		public CasualDataStoreController(
      string hostURL,
			System.Action<global::Velrilix.Core.WebRequest> webSend,
			VersionPlatform platform,
			System.Version currentVersion
			)
			: base( hostURL, webSend, platform, currentVersion )
		{ }

		public override void Initialize()
		{
			ResourceProvider resourceProvider = new ResourceProvider( "ReferenceData" );
			m_baseDataStore.SetDefaultProvider( resourceProvider );

            NetworkProvider networkProvider = new NetworkProvider( m_HostURL, m_webSend );
			m_baseDataStore.SetNetworkProvider( networkProvider);

			// Both providers are set on the store before the base initialization runs, so they are
			// already attached when it does.
			base.Initialize();
		}

		public override BaseDataStore CreateDataStore()
		{
			return new CasualDataStore();
		}
	}
}

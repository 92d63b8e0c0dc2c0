/*
 * Binds the generic casual data store to CasualDataStoreModel and keeps the base update handling
 * unchanged.
 */
using CasualFramework.DataStore;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
  public class CasualDataStore : CasualDataStore<CasualDataStoreModel>
  {
    public override void OnDataUpdated()
    {
      base.OnDataUpdated();
    }
  }
}

/*
 * Concrete data store typed to BPDataStoreModel, with no members of its own.
 */
using Velrilix.Library.ReferenceData;
public class BPDataStore : DataStore<BPDataStoreModel>
{
}

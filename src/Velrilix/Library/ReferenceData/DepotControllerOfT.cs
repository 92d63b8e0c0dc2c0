/*
 * Controller base that keeps its constructor's data store controller in a protected field for
 * subclasses.
 */
using Velrilix.Core;

namespace Velrilix.Library.ReferenceData
{
    public class DepotController<T> : VelrilixController where T : DataStoreController
    {
        protected T m_dataStoreController;

        public DepotController(T dataStoreController)
        {
            m_dataStoreController = dataStoreController;
        }
    }
}

/*
 * Holds the data store controller it is built with, so subclasses can reach it through the
 * protected field.
 */
using Velrilix.Core;

namespace Velrilix.Library.ReferenceData
{
    public class DepotController : VelrilixController
    {
        protected DataStoreController m_dataStoreController; 

        public DepotController(DataStoreController dataStoreController)
        {
            m_dataStoreController = dataStoreController;
        }
    }
}

/*
 * Returns the first ad configuration, in the order the depot lists its documents, that accepts the
 * current user's segments and profiler, or null when none does.
 */
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    public class AdConfigs : DepotController
    {
        private DepotEntity<RDAdConfig> m_AdConfigs
        {
            // The cast holds because the constructor only accepts a BPDataStoreController; the
            // depot is read fresh from the controller's data on each access.
            get { return ((BPDataStoreController)m_dataStoreController).Data.AdConfigs; }
        }

        public AdConfigs( BPDataStoreController controller ) : base(controller)
        {
        }

        public RDAdConfig GetAvailableAdConfig()
        {
            List<RDAdConfig> configs = m_AdConfigs.GetDocuments ();
            foreach (RDAdConfig config in configs) {
                if (config.CanShowUser (BingoPop.Get ().userSegments, BingoPop.Get ().m_userProfiler)) {
                    return config;
                }
            }

            // Reached when the depot is empty or every config refuses the user.
            return null;
        }
    }
}

/*
 * Depot controller holding only a private accessor that re-reads the M29_StageModifierGroups table
 * from the BPDataStoreController data on each access.
 */
#region using

using UnityEngine;

using Velrilix.Library.ReferenceData;

#endregion

namespace Bingo.ReferenceData
{
    public class StageModifierGroups : DepotController
    {
        public StageModifierGroups(BPDataStoreController controller) : base(controller)
        {

        }

        private DepotEntity<RDStageModifierGroup> m_StageModifierGroups { get { return ((BPDataStoreController)m_dataStoreController).Data.M29_StageModifierGroups; } }
    }
}

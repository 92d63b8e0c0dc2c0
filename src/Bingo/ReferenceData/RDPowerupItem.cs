/*
 * Inventory-item reference data for a powerup: image, id, and localized name and description
 * fields, keyed by reference.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    [Group("Inventory Items")]
    public class RDPowerupItem : BaseEntityDocument 
    {
        public string image;
        public string name_localized;
        public string description_localized;
        public string id;
        
        public RDPowerupItem(string _refName)
        {
            reference = _refName;
        }
        
    }
}

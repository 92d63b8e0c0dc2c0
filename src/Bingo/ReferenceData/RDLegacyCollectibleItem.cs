/*
 * Inventory-item reference data for a collectible with a type, group, image and name, all plain
 * strings keyed by reference.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    [Group("Inventory Items")]
    public class RDLegacyCollectibleItem : BaseEntityDocument 
    {
        public string collectible_type;

        public string group;

        public string image;

        public string name;

        public RDLegacyCollectibleItem(string _refName)
        {
            reference = _refName;
        }
        
    }
}

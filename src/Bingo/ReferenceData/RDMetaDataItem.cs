/*
 * Inventory-item reference data that carries nothing beyond its reference name.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    [Group("Inventory Items")]
    public class RDMetaDataItem : BaseEntityDocument 
    {
        public RDMetaDataItem(string _refName)
        {
            reference = _refName;
        }
        
    }
}

/*
 * Inventory-item reference data for a dauber: an image name and a list of sounds, keyed by
 * reference.
 */
using System.Collections.Generic;

using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    [Group("Inventory Items")]
    public class RDDauberItem : BaseEntityDocument 
    { 
        public string image_name;

		public List<string> sounds;

        public RDDauberItem(string _refName)
        {
            reference = _refName;
        }
        
    }    
}

/*
 * Catalogue item reference-data record that carries only the reference name its constructor sets.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData 
{
    public class RDCatalogueItem : BaseEntityDocument 
    {

        public RDCatalogueItem(string _refName)
        {
            reference = _refName;
        }
                                              
    }
}

/*
 * Stage reference data for a special object: name, image, rarity type and the range of values
 * displayed for it.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	[Group("Stage")]
    public class RDSpecialObjectItem : BaseEntityDocument
    {
        public string m_name;
        public string m_image;
        public string m_rarityType;
        public int m_displayedValueMin;
        public int m_displayedValueMax;
            
        public RDSpecialObjectItem(string _refName)
        {
            reference = _refName;
        }
    }
}

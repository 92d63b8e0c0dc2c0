/*
 * Reference-data document for a collectible item, holding its type, group, image and name.
 * ConvertFromND copies these from deprecated CollectibleInfo and enables the document.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    public class RDCollectibleItem : BaseEntityDocument
    {
        public string collectible_type;
        public string group;
        public string image;
        public string name;

        public RDCollectibleItem(string _refName)
        {
            reference = _refName;
        }

        public static RDCollectibleItem ConvertFromND(CollectibleInfo oldData)
        {
            return new RDCollectibleItem(oldData.Ref)
            {
                collectible_type = oldData.collectible_type,
                group = oldData.group,
                image = oldData.image,
                name = oldData.name,
                enabled = true
            };
        }
    }
}

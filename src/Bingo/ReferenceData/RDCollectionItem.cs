/*
 * Catalog entry for a collectible item. CollectionEvent multiplies its points value by the held
 * quantity when valuing and redeeming collectibles. ConvertFromND copies the deprecated
 * CollectionItem fields and enables the document.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    public class RDCollectionItem : BaseEntityDocument
    {
        public string image;
        public string summary_name;
        public string summary_icon;
        public int points;
        public string group;
        public string collection_iteration;

        public RDCollectionItem(string _refName)
        {
            reference = _refName;
        }

        public static RDCollectionItem ConvertFromND(CollectionItem oldData)
        {
            return new RDCollectionItem(oldData.Ref)
            {
                image = oldData.image,
                summary_icon = oldData.summary_icon,
                summary_name = oldData.summary_name,
                points = oldData.points,
                group = oldData.group,
                collection_iteration = oldData.collection_iteration,
                enabled = true
            };
        }
    }
}

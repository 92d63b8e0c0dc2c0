/*
 * Builds a grid of item views for one collection item. It shows only as many row containers as the
 * image count needs and clones the template view into the rows in order. The template is hidden
 * after cloning so only the copies appear.
 */
using UnityEngine;
using Velrilix.Framework.Casual.Events.Collections;

namespace Velrilix.Framework.Casual.Events.Collections
{
    public class CollectionItemListView : MonoBehaviour
    {
        public CollectionItemView m_CollectionItemTemplate;

        public int m_ItemsPerRow = 3;

        public RectTransform[] m_Rows;

        public GameObject ParticleTarget;

        public CollectionView m_parentView;

        public void Setup(RDCollectionItem collectibleItem, string itemBackgroundPath, CollectionView parentView)
        {
            m_parentView = parentView;
            // With 7 images and 3 per row, 7 / 3f = 2.33 rounds up to 3 rows, and any further rows
            // are hidden.
            var numberOfRows = Mathf.CeilToInt(collectibleItem.pointImages.Count / (float)m_ItemsPerRow);
            for (int i = 0; i < m_Rows.Length; i++)
            {
                m_Rows[i].gameObject.SetActive(i < numberOfRows);
            }
            for (int i = 0; i < collectibleItem.pointImages.Count; i++)
            {
                // Item i goes into row i / m_ItemsPerRow, so rows fill left to right, three items
                // each by default.
                var view = Instantiate(m_CollectionItemTemplate, m_Rows[i / m_ItemsPerRow], false);
                view.Setup(collectibleItem.pointImages[i], this);
            }
            m_CollectionItemTemplate.gameObject.SetActive(false);

        }
    }
}

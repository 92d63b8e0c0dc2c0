/*
 * Shows one collection point image. Setup keeps the owning list view, then reaches through it and
 * its parent view to the view controller's resource manager to load the sprite, which is applied
 * only if the load succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.Events.Collections;

namespace Velrilix.Framework.Casual.Events.Collections
{
    public class CollectionItemView : MonoBehaviour
    {
        public Image icon;

        private CollectionItemListView m_parentView;

        public virtual void Setup(RDCollectionItem.PointImage pointImage, CollectionItemListView parentView)
        {
            m_parentView = parentView;

            m_parentView.m_parentView.parentController.m_resourceManager.LoadSprite(pointImage.imagePath, (success, sprite) => {
                if(success)
                {
                    icon.sprite = sprite;
                }
            });
        }
    }
}

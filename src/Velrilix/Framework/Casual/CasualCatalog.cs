using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.AssetBundles;
using Velrilix.Core;
using System;

namespace Velrilix.Framework.Casual
{
    /// <summary>
    /// Casual mainly serves as an indexer on items. It allows us to look up an item by its reference
    /// and ask it for its name, image path, image and item type.
    /// 
    /// TL;DR There is a Catalog that holds a list of unique items that a game uses, such as a reward type. 
    /// Each item knows how to describe itself and where its image can be loaded from.
    /// </summary>
    public class CasualCatalog : VelrilixController
    {
        AssetBundleController m_assetCntrl;

        protected Dictionary<string, ICatalog> m_catalog = new Dictionary<string, ICatalog>();

        public CasualCatalog( AssetBundleController assetCntrl )
        {
            m_assetCntrl = assetCntrl;
        }

        /// <summary>
        /// Returns false for a null item or an already registered reference; the first item
        /// registered keeps the reference.
        /// </summary>
        public bool RegisterItem( string reference, ICatalog item )
        {
            if ( item == null ) return false; 

            if (m_catalog.ContainsKey(reference))
            {
                Debug.Log( string.Format("CasualCatalog: {0} already exists in the catalog", reference) );
                return false;
            }

            m_catalog.Add( reference, item );

            return true;
        }

        public string GetItemName(string itemRef, int quantity = 1)
        {
            if (m_catalog.ContainsKey(itemRef))
            {
                // Only exactly 1 is singular; 0, negatives and counts above 1 get the plural name.
                if ( quantity == 1 )
                    return m_catalog[itemRef].GetNameSingular(itemRef);
                else
                    return m_catalog[itemRef].GetNamePlural(itemRef);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Unknown references give an empty string, never null, here as in the name and type
        /// lookups.
        /// </summary>
        public string GetItemImagePath(string itemRef)
        {
            if (m_catalog.ContainsKey(itemRef))
                return m_catalog[itemRef].GetImagePath(itemRef);
            else
                return string.Empty;
        }

        public void GetItemImage(string itemRef, Action<bool, Sprite> callback)
        {
            // Without an asset controller or a known reference, the callback gets false and null
            // at once; a null callback is skipped.
            if (m_assetCntrl != null && m_catalog.ContainsKey(itemRef))
            {
                m_assetCntrl.resourceManager.LoadSprite( m_catalog[itemRef].GetImagePath( itemRef ), callback, false);
            }
            else if (callback != null)
                callback( false, null );
        }

        public string GetItemType(string itemRef)
        {
            if (m_catalog.ContainsKey(itemRef))
                return m_catalog[itemRef].GetItemType(itemRef);
            else
                return string.Empty;
        }
    }
}

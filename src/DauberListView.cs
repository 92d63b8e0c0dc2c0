/*
 * Builds the dauber store list once. It loads every Dauber store item, drops the hidden ones,
 * reorders the fragment daubers, and creates one row per product under this transform. The final
 * order is: fragment daubers still in progress in an active collection event, then owned fragment
 * daubers, then regular daubers in catalogue order, then the remaining fragment daubers. Each row
 * receives its StoreItem as data, and fragment rows are also initialized, before their own Start
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Bingo.ReferenceData;

public class DauberListView : MonoBehaviour
{
    List<StoreItem> products;

    void Start()
    {
        BuildDauberList();
    }

    public void BuildDauberList()
    {
        // A non-null products list marks the list as built, so later calls do nothing.
        if (products == null)
        {
            products = BingoPop.Get().storeItems.GetStoreItemsByProductType(RDStoreItem.ProductType.Dauber);
            List<StoreItem> fragments = new List<StoreItem>();

            // remove USD dauber products and dauber's that are of locked type
            for (int i = products.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards so RemoveAt never skips an unvisited item; this also
                // means fragments are gathered in reverse catalogue order.
                if(this.ShouldHideDauber(products[i]))
                {
                    products.RemoveAt(i);
                }
                else if (products[i].currency == "fragment")
                {
                    fragments.Add(products[i]);
                    products.RemoveAt(i);
                }
            }
            HashSet<string> inProgressFragmentDaubers = BingoPop.Get().m_collectionEvents.FindAllFragmentDaubersInActiveEvents();
            List<StoreItem> collectionEventFragmentDaubers = new List<StoreItem>();
            foreach (StoreItem fragment in fragments)
            {
                // Ownership is checked first, so an owned fragment dauber that is also in an event
                // joins the owned group.
                if (BingoPop.Get().Inventory.QuantityOfItem(fragment.inventoryName) > 0)
                {
                    products.Insert(0, fragment);
                }
                else if (inProgressFragmentDaubers.Contains(fragment.inventoryName))
                {
                    collectionEventFragmentDaubers.Add(fragment);
                }
                else
                {
                    products.Add(fragment);
                }
            }

            // These are inserted after the owned ones, which puts event fragments on top in
            // reverse order of collection.
            foreach (var fragment in collectionEventFragmentDaubers)
            {
                products.Insert(0, fragment);
            }

            for (int i = 0; i < products.Count; i++)
            {
                // The event list is passed so each fragment row knows whether it belongs to an
                // active event.
                InstantiateListViewItem(products[i], collectionEventFragmentDaubers);
            }
        }
    }

    bool isCashCurrency(string currency)
    {
        return currency == "cash" || currency == "coin";
    }

    void InstantiateListViewItem(StoreItem storeItem, List<StoreItem> inProgressFragmentDaubers)
    {
        GameObject go;
        DauberListViewItem itemScript;
        if (storeItem.currency == "fragment")
        {
            go = (GameObject)Instantiate(Resources.Load(FragmentPrefabPath()));
            var fragmentItemScript = go.GetComponent<FragmentDauberListViewItem>();
            // Initialize runs straight after Instantiate and before the row's Start, so the row
            // skips the style prefab before SetDauber runs.
            fragmentItemScript.Initialize(inProgressFragmentDaubers.Contains(storeItem));
            itemScript = fragmentItemScript;
        }
        else
        {
            go = (GameObject)Instantiate(Resources.Load(DefaultPrefabPath()));
            itemScript = go.GetComponent<DauberListViewItem>();
        }

        // false keeps the prefab's local position, rotation and scale under the list.
        go.transform.SetParent(transform, false);
        if (itemScript != null)
        {
            // data is set before the row's Start, which reads it through Dauber.
            itemScript.data = storeItem;
        }
    }

    public string DefaultPrefabPath()
    {
        return "Prefabs/LobbyView/Store/DefaultDauberListViewItem";
    }

    public string FragmentPrefabPath()
    {
        return "Prefabs/LobbyView/Store/FragmentDauberListViewItem";
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so a dauber is hidden if its currency is USD, or if it is
    /// locked and not in the inventory.
    /// </summary>
    bool ShouldHideDauber(StoreItem dauber)
    {
        return dauber.currency == "USD" || dauber.currency == "locked" && !BingoPop.Get().Inventory.HasItem(dauber.inventoryName);
    }
}

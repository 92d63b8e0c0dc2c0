/*
 * Adds a fragment case to the dauber button. The base switch has no BuildingFragments case, so the
 * base handling only refreshes the item; if the item is still building fragments afterwards, a
 * store info window opens for its dauber. The item must be a FragmentDauberListViewItem.
 */
using UnityEngine;
using Bingo.ReferenceData;
using Velrilix.Library;

public class BDFragmentDauberListViewItem : BDDauberListViewItem
{
    public override void OnClick()
    {
        base.OnClick();
        if (item.state == DauberListViewItem.State.BuildingFragments)
        {
            FragmentDauberStoreInfoView view = (FragmentDauberStoreInfoView)WindowController.InstantiateWindowController(FragmentDauberStoreInfoView.prefab);
			
			FragmentDauberListViewItem fda = item as FragmentDauberListViewItem;
			view.Initialize(fda.dauberInventoryItem, fda.Dauber.inventoryName, item);
            view.Show();
        }
    }
}

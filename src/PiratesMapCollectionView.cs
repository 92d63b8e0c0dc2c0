/*
 * A collection window that plays its transition views in once it is shown. Once it is hidden, it
 * opens another window: the high-stakes card select window by default, or the prefab passed to
 * Setup when that is non-empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class PiratesMapCollectionView : WindowController {

    public static string CollectionViewPrefab = "Prefabs/CollectionView/Pirates/PiratesCollectionViewWindow";
    public List<TransitionView> transitionViews = new List<TransitionView>();

    string returnToPrefab = HighStakesCardSelectView.HighStakesCardSelectPrefab;

    public void Setup(string returnToDialogPrefab) {
        if (!string.IsNullOrEmpty(returnToDialogPrefab)) {
            returnToPrefab = returnToDialogPrefab;
        }
        Setup();
    }

    protected override void OnShowComplete() {
        foreach(TransitionView tv in transitionViews) {
            tv.TransitionIn(true);
        }
        base.OnShowComplete();
    }

    protected override void OnHideComplete() {
        // The next window is created only after this one has finished hiding.
        WindowController windowController = WindowController.InstantiateWindowController(returnToPrefab, windowTheme: WindowView.WindowTheme.Unset);
        windowController.Setup();
        windowController.Show();
        base.OnHideComplete();
    }
}

/*
 * A window base for stores that holds the tab controller and requires a handler for tab changes.
 */
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.View;

namespace Bingo.Store {
    public abstract class TabbedStoreView : WindowController {
        public StoreTabController TabController;

        public abstract void OnTabChanged(string newStore);
    }
}

/*
 * Builds the store's tab strip by cloning a hidden template tab once per TabData and keying each
 * clone by store reference. It tracks the selected tab and tells the parent TabbedStoreView
 * whenever the selection changes. Initialize must come first, because that sets the parent that
 * OnTabChanged calls.
 */
namespace Bingo.Store {
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Bingo;
    using Velrilix.Framework.Casual.View;

    public class StoreTabController : MonoBehaviour {
        public StoreTab GenericTabObject;

        public string SelectedStore {
            get;
            protected set;
        }

        protected TabbedStoreView m_parentController;

        protected Dictionary<string, StoreTab> m_availableTabs = new Dictionary<string, StoreTab>();

        /// <summary>
        /// The template stays hidden so that only its clones appear.
        /// </summary>
        private void Awake() {
            if (GenericTabObject.gameObject.activeSelf) {
                GenericTabObject.gameObject.SetActive(false);
            }
        }

        public void Initialize(TabbedStoreView parent, List<TabData> tabs) {
            m_parentController = parent;
            PopulateTabs(tabs);
        }

        protected void PopulateTabs(List<TabData> availableTabs) {
            int count = 0;
            foreach(TabData td in availableTabs) {
                StoreTab newTab = Instantiate<StoreTab>(GenericTabObject, this.transform, false);
                newTab.Initialize(this, td.storeReference, td.iconPath, td.displayName);
                newTab.SetSelected(false);
                newTab.gameObject.SetActive(true);
                // A repeated storeReference makes Dictionary.Add throw, so tab references must be
                // unique.
                m_availableTabs.Add(td.storeReference, newTab);

                // The first tab is selected as it is built, which already notifies the parent.
                if (count == 0) {
                    ChangeSelectedTab(td.storeReference);
                }
                count++;
            }
        }

        public void ChangeSelectedTab(string newStore) {
            // Unknown references and reselecting the current tab do nothing, so the parent hears
            // only of real changes.
            if (m_availableTabs.ContainsKey(newStore)) {
                if (newStore != SelectedStore) {
                    if (SelectedStore != null) {
                        m_availableTabs[SelectedStore].SetSelected(false);
                    }

                    SelectedStore = newStore;
                    m_availableTabs[SelectedStore].SetSelected(true);

                    OnTabChanged();
                }
            }
        }

        protected void OnTabChanged() {
            m_parentController.OnTabChanged(SelectedStore);
        }
    }
}

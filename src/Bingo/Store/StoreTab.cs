/*
 * Defines the data for one store tab and the tab button behaviour. A button shows its icon and
 * title, switches between selected and unselected images, and on click asks its StoreTabController
 * to select its store reference. Initialize must run before OnClick, because the click uses the
 * stored parent.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.IAP;
using Bingo.ReferenceData;

namespace Bingo.Store
{
    public struct TabData
    {
        public string storeReference;
        public string displayName;
        public string iconPath;

        /// <summary>
        /// The parameter order is reference, icon path, then display name, which differs from the
        /// field order. Callers such as DauberStoreView pass the arguments in that order.
        /// </summary>
        public TabData(string reference, string path, string name)
        {
            storeReference = reference;
            displayName = name;
            iconPath = path;
        }
    }

    public class StoreTab : MonoBehaviour
    {
        public Image SelectedImage;
        public Image UnselectedImage;

        public BPDynamicImage TabIcon;
        public BPText TabText;

        protected StoreTabController m_parentController;
        public string StoreReference { get; protected set; }

        public void Initialize(StoreTabController parent, string storeReference, string iconPath, string title)
        {
            StoreReference = storeReference;
            m_parentController = parent;

            TabIcon.SetBaseSprite(iconPath);
            TabText.SetText(title);
        }

        public void SetSelected(bool selected)
        {
            // Exactly one of the two images is active at a time.
            SelectedImage.gameObject.SetActive(selected);
            UnselectedImage.gameObject.SetActive(!selected);
        }

        public void OnClick()
        {
            m_parentController.ChangeSelectedTab(StoreReference);
        }
    }
}

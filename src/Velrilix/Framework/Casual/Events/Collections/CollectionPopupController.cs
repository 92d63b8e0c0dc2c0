/*
 * Base class for the popups of a collection event. Setup stores the event and the name of its help
 * popup window, and the help and leaderboard methods are empty virtual hooks. CreateRewardQueue
 * supplies the queue that CollectionView uses to show granted rewards, so subclasses can
 * substitute their own.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.Events.Collections;
using Velrilix.Framework.Casual.View;
using Velrilix.Library.Inventory;

namespace Velrilix.Framework.Casual.Events.Collections
{
    public class CollectionPopupController : MonoBehaviour
    {
        protected CollectionEvent m_collectionEvent;
        protected string m_helpScreenPopup;

        public virtual void Setup(CollectionEvent cEvent)
        {
            m_collectionEvent = cEvent;
            m_helpScreenPopup = cEvent.popupWindow;
        }

        public virtual void DisplayHelpScreen(CasualViewController controller)
        {
        }

        public virtual void DisplayLeaderboard(CasualViewController controller)
        {
        }

        public virtual RewardWindowQueue CreateRewardQueue(CasualViewController controller, InventoryController inventoryController)
        {
            return new RewardWindowQueue(controller, inventoryController);
        }
    }
}

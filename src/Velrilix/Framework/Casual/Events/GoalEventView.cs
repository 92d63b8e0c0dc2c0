/*
 * Base view for a goal event that keeps the event passed to Setup for subclasses; the controller
 * and inventory arguments are not stored here.
 */
using UnityEngine;
using Velrilix.Framework.Casual.View;
using Velrilix.Framework.Casual.Goals;
using Velrilix.Library.Inventory;

namespace Velrilix.Framework.Casual.Events
{
    public class GoalEventView : CasualView
    { 
        protected GoalEvent m_goalEvent;

        public virtual void Setup(GoalEvent goalEvent, GoalEventViewController parent, InventoryController inventory)
        {
            m_goalEvent = goalEvent;

        }
    }
}

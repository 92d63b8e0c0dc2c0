using System.Collections.Generic;
using Velrilix.Library.Inventory;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.Events
{
	/// <summary>
	/// The tickets of the reference data and the ones the player holds. A ticket is an inventory
	/// item; awarding one adds it and starts its duration (trait expires_at, Unix seconds).
	/// </summary>
	public class EventTickets : DepotController
	{
		public EventTickets(DataStoreController controller) : base(controller) { }

		/// <summary>
		/// The event type of tickets that open collection events.
		/// </summary>
		public virtual int CollectionEventTicketType { get { return 0; } }

		private DepotEntity<RDEventTicketItem> m_tickets
		{
			get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).EventTicketItems; }
		}

		public EventTicket GetTicket(string reference)
		{
			RDEventTicketItem data = m_tickets.Get(reference);
			return data != null ? new EventTicket(data) : null;
		}

		/// <summary>
		/// Any ticket of the reference data, each as likely; null when there are none.
		/// </summary>
		public EventTicket GetRandomTicket()
		{
			List<RDEventTicketItem> tickets = m_tickets.GetDocuments();
			if (tickets.Count == 0)
			{
				return null;
			}
			return new EventTicket(tickets[UnityEngine.Random.Range(0, tickets.Count)]);
		}

		/// <summary>
		/// The tickets the player holds that have not expired.
		/// </summary>
		public List<EventTicket> GetActiveTickets()
		{
			List<EventTicket> active = new List<EventTicket>();
			InventoryController inventory = CasualGame.Get().m_inventory;
			double now = CasualGame.Get().m_time.UnixSecondsSinceEpoch();
			foreach (RDEventTicketItem data in m_tickets.GetDocuments())
			{
				if (inventory.QuantityOfItem(data.reference) <= 0)
				{
					continue;
				}
				EventTicketItem item = inventory.GetItem<EventTicketItem>(data.reference);
				if (item != null && (item.ExpiresAt() == 0 || item.ExpiresAt() > now))
				{
					active.Add(new EventTicket(data));
				}
			}
			return active;
		}

		/// <summary>
		/// Gives the player the ticket; its duration starts now.
		/// </summary>
		public bool AwardTicket(EventTicket ticket, string source)
		{
			if (ticket == null)
			{
				return false;
			}
			InventoryController inventory = CasualGame.Get().m_inventory;
			if (inventory.QuantityOfItem(ticket.Reference) <= 0 && !inventory.Transaction(ticket.Reference, 1, "event_ticket", source))
			{
				return false;
			}
			if (ticket.Duration > 0)
			{
				long expiresAt = (long)CasualGame.Get().m_time.UnixSecondsSinceEpoch() + ticket.Duration;
				inventory.SetItemTrait(inventory.GetItem<EventTicketItem>(ticket.Reference), "expires_at", expiresAt);
			}
			return true;
		}
	}
}

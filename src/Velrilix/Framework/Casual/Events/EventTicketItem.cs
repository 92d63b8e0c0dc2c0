using Velrilix.Library.Inventory;

namespace Velrilix.Framework.Casual.Events
{
	/// <summary>
	/// A ticket the player holds for an event; it lasts until its expires_at trait (Unix seconds).
	/// </summary>
	public class EventTicketItem : Velrilix.Library.Inventory.Item
	{
		public new const string InventoryItemType = "EventTicketItem";
		private const string ExpiresAtTraitKey = "expires_at";

		public EventTicketItem()
		{
		}

		/// <summary>
		/// Unix seconds the ticket expires, 0 when it has no expiry.
		/// </summary>
		public double ExpiresAt()
		{
			double? expiresAt = GetTraitDouble(ExpiresAtTraitKey);
			return expiresAt.HasValue ? expiresAt.Value : 0;
		}
	}
}

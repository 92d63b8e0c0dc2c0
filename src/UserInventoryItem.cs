/*
 * Reads expiry and activation times from an item's traits, using the shared unset value when a
 * trait is missing.
 */
using System;
using Bingo.ReferenceData;
using Velrilix.Library.Inventory;

public class UserInventoryItem : Item
{
	public const string InventoryItemType = "InventoryItem";

	public UserInventoryItem ()
	{
	}

	public double ExpiresAt()
	{
		double seconds = ItemConstants.DateUnset;

		object behavior = this.GetViewModelValue ("expires_at");
		if(behavior != null) {
			string stringBehavior = behavior.ToString ();
			DateTime time;
			if (DateTime.TryParse (stringBehavior, out time)) {
				// A date string gives the seconds left until that date; a plain number is returned
				// as it was stored.
				seconds = BingoPop.Get().m_time.StringToDateTime(stringBehavior, time).Subtract (BingoPop.Get().m_time.UtcNow ()).TotalSeconds;
			} else if(!double.TryParse (stringBehavior, out seconds)){
				seconds = ItemConstants.DateUnset;
			}
		}
			
		return seconds;
	}

	public double ActivatedAt()
	{
		object behavior = this.GetViewModelValue ("activated_at");
		if (behavior != null) {
			return Convert.ToDouble (behavior);
		}

		return ItemConstants.DateUnset;
	}

	public double ExpiresIn() {
		return ExpiresAt() - BingoPop.Get().m_time.UnixSecondsSinceEpoch();
	}
}

/*
 * Builds a promotional alert from a parsed JSON dictionary, decides whether it is complete and
 * within its time window, and opens it in an alert window, including when its HUD icon is clicked.
 * Start and End come from the time service with MaxValue and MinValue passed as fallbacks, and
 * IsValid rejects those values. Viewed becomes true only after a window has been set up and shown.
 */
using System.Collections.Generic;
using Bingo.ReferenceData;
using UnityEngine;

public class Alert : IHudable
{
	public List<Reward> Rewards { get; private set; }

	public string ImageUrl { get; private set; }

	public string PromoName { get; private set; }

	public string Reference { get; private set; }

	public bool Viewed { get; private set; }

	public System.DateTime Start { get; private set; }

	public System.DateTime End { get; private set; }

	public bool Active { get; private set; }

	public Alert(Dictionary<string, object> jsonNode)
	{
		Reference = jsonNode.AsString("reference");
		ImageUrl = jsonNode.AsString("url");
		PromoName = jsonNode.AsString("promo_name");
		Active = jsonNode.AsBool("active");
		Viewed = false;
		string startAt = jsonNode.AsString("start_at");
		Start = BingoPop.Get().time.StringToDateTime(startAt, System.DateTime.MaxValue);
		string endAt = jsonNode.AsString("end_at");
		End = BingoPop.Get().time.StringToDateTime(endAt, System.DateTime.MinValue);
		Rewards = new List<Reward>();
		List<object> promoItems = jsonNode.AsList("promo_items");
		if (promoItems == null)
		{
			return;
		}
		foreach (object promoItem in promoItems)
		{
			if (promoItem is Dictionary<string, object> promoItemNode)
			{
				// Each dictionary promo item becomes a Reward that gets its quantity value twice;
				// items that are not dictionaries are skipped.
				Rewards.Add(new Reward(promoItemNode.AsString("name"), promoItemNode.AsInt("quantity"), promoItemNode.AsInt("quantity"), 1, 1, 1f));
			}
		}
	}

	public bool HasPromoItems()
	{
		return Rewards.Count > 0;
	}

	public void AwardPromoItems()
	{
		foreach (Reward reward in Rewards)
		{
			BingoPop.Get().networkDataController.Inventory.Transaction(reward.ItemName, reward.GetQuantity(), "promo_item", PromoName);
		}
	}

	public bool IsExpired()
	{
		System.DateTime date = BingoPop.Get().time.UtcNow();
		// Expired means not yet started, past its end, or inactive, so an alert whose start is
		// after UtcNow also counts as expired.
		if (date < Start || date > End || !Active)
		{
			return true;
		}
		return false;
	}

	public void Show()
	{
		try
		{
			AlertWindowController alertWindowController = (AlertWindowController)WindowController.InstantiateWindowController(AlertWindowController.AlertWindowViewPrefab);
			alertWindowController.Setup(this);
			alertWindowController.Show();
			// Reached only if no UnityException was thrown, so a failed window leaves the alert
			// unviewed and ShowAllAlerts will try it again.
			Viewed = true;
		}
		catch (UnityException ex)
		{
			Debug.LogWarning("Error showing alert: " + ex.Message);
		}
	}

	public bool IsValid()
	{
		if (string.IsNullOrEmpty(Reference))
		{
			return false;
		}
		if (string.IsNullOrEmpty(ImageUrl))
		{
			return false;
		}
		if (Start == System.DateTime.MaxValue)
		{
			return false;
		}
		if (End == System.DateTime.MinValue)
		{
			return false;
		}
		if (!Active)
		{
			return false;
		}
		return true;
	}

	public void HudIconInitialize(RDHudIcon hudIconData, HudIconView hudIconView)
	{
	}

	public void HudIconClick(HudIconView hudIconView)
	{
		Show();
	}

	public void HudIconRefresh(HudIconView hudIconView)
	{
	}

	public bool HudIconIsActiveAndValid()
	{
		// Only plain alerts qualify for a HUD icon: unexpired, with no promo name and no promo
		// items.
		return !IsExpired() && string.IsNullOrEmpty(PromoName) && !HasPromoItems();
	}

	public System.DateTime HudIconResourceEndTime()
	{
		return End;
	}
}

/*
 * Parses the server's dynamic limited-offer list into a store keyed by offer id and answers
 * queries over that store. ValidateResponse only checks that the response holds a "data" list, so
 * an empty list passes. ProcessJSON builds one offer per node through ParseDynamicOffers, keeping
 * the first node for each id and dropping nodes that have no prefab type. Parsing picks the offer
 * class from prefab_type, copies fixed fields and traits, builds icons from prefixed trait keys,
 * and takes per-user timing from the record. getCurrentOffers, GetDynamicLTO and GetHudData read
 * the active store, and LogEvent sends analytics with currency rewards scaled by the current
 * purchase scale.
 */
using System;
using System.Collections.Generic;

using fastJSON;

using UnityEngine;

using Velrilix.Core;
using Velrilix.Core.Web;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;
using Velrilix.Library.Analytics;

/// <summary>
/// Keys are the string form of each node's id, for example "42".
/// </summary>
public class NDDynamicLimitedOfferStore : NetworkDataStore {
	public Dictionary<string, DynamicLimitedOfferData> idToOffer = new Dictionary<string, DynamicLimitedOfferData>();
};

public class NDDynamicLimitedOffer : BPNetworkData {
	
	/// <summary>
	/// Prefixes for the numbered analytics keys in LogEvent, so the first reward is logged as
	/// item_1 and amount_1.
	/// </summary>
	private const string mc_sItemPrefix		= "item_";
	private const string mc_sAmountPrefix	= "amount_";

	public override string GetDataName()
	{
		return "nd_dynamic_limited_offer";
	}
	
	/// <summary>
	/// A "data" list with no entries still counts as valid, so a reply with no offers is accepted.
	/// </summary>
	protected override bool ValidateResponse(ref object response)
	{
		var dataObj = response as Dictionary<string, object>;
		
		// The dynamic data could be empty (no offer was found) so I just check to see if the data JSON they sent was valid.
		if (dataObj == null || !dataObj.ContainsKey("data") || !(dataObj["data"] is List<object>))
		{
			return false;
		}
		return true;
	}
	
	protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
	{
		NDDynamicLimitedOfferStore store;
		newDataStore = store = new NDDynamicLimitedOfferStore();

		var data = (List<object>)((Dictionary<string, object>)(response))["data"];
		
		// Each element is cast to a dictionary by the foreach, so an element of any other type
		// throws an invalid cast.
		foreach (Dictionary<string, object> node in data) 
		{
			string id = Convert.ToString(node["id"]);
			// Duplicate ids keep the first parsed node. A node that parses to null does not claim
			// its id, so a later node with the same id can still be added.
			if(!store.idToOffer.ContainsKey(id))
			{

				var offerData = ParseDynamicOffers(node);
				if(offerData != null)
				{
					store.idToOffer.Add(id, offerData);
				}
			}
		}

		return true;
	}
	
	private DynamicLimitedOfferData ParseDynamicOffers(Dictionary<string,object> node){

		DynamicLimitedOfferData newOffer;

		// Without prefab_type the node yields null and is dropped. "fancy" and "piggy_bank" choose
		// their own types, and any other value falls back to Standard.
		if(node.ContainsKey("prefab_type"))
		{
			switch(Convert.ToString(node["prefab_type"]))
			{
				case "fancy":
					newOffer = new DynamicLimitedOfferData();
					newOffer.prefabType = DynamicLimitedOfferPrefabType.Fancy;
					break;
				case "piggy_bank":
					newOffer = new PiggyBankDynamicLimitedOfferData();
					newOffer.prefabType = DynamicLimitedOfferPrefabType.PiggyBank;
					break;
				default:
					newOffer = new DynamicLimitedOfferData();
					newOffer.prefabType = DynamicLimitedOfferPrefabType.Standard;
					break;
			}
		}
		else
		{
			return null;
		}

		// The id, name, active, version_id, traits, record and the three text traits are read
		// without a presence check, so a node lacking any of them throws KeyNotFoundException.
		newOffer.id = Convert.ToInt32(node["id"]);
		newOffer.name = Convert.ToString(node["name"]);
		newOffer.active = Convert.ToBoolean(node["active"]);
		newOffer.versionId = Convert.ToInt32(node["version_id"]);

		// When group_name is absent or null, groupName stays null, and GetHudData will then match
		// it only against a null reference.
		if(node.ContainsKeyAndValueNotNull("group_name"))
		{
			newOffer.groupName = Convert.ToString(node["group_name"]);
		}else
		{
			newOffer.groupName = null;
		}

		// duration and iteration keep their defaults when the key is absent or null.
		if(node.ContainsKeyAndValueNotNull("duration"))
		{
			newOffer.duration = Convert.ToInt32(node["duration"]);
		}
		if(node.ContainsKeyAndValueNotNull("iteration"))
		{
			newOffer.iteration = Convert.ToInt32(node["iteration"]);
		}

		var dynamicTraits = (Dictionary<string, object>)node["traits"];
		
		newOffer.BGImage = Convert.ToString(dynamicTraits["bg_image"]);
		newOffer.ShowBadge = Convert.ToBoolean(dynamicTraits["show_badge"]);

		if (dynamicTraits.ContainsKey("price"))
		{
			newOffer.Price = Convert.ToString(dynamicTraits["price"]);
		}

		if (dynamicTraits.ContainsKey("savings_value"))
		{
			newOffer.SavingsValue = Convert.ToString(dynamicTraits["savings_value"]);
		}

		// Parse in piggy bank traits if needed.
		if(newOffer is PiggyBankDynamicLimitedOfferData)
		{
			(newOffer as PiggyBankDynamicLimitedOfferData).accumulatedItemsThresholdMultiplier = dynamicTraits.AsFloat("accumulated_items_threshold_multiplier", 1.0f);
		}

		// When both keys are present, product_ref_name wins because it is read second; in the same
		// way, reward_group_name overrides set_name.
		if(dynamicTraits.ContainsKey("product_id"))
		{
			newOffer.productRefName = Convert.ToString(dynamicTraits["product_id"]);
		}
		
		if(dynamicTraits.ContainsKey("product_ref_name"))
		{
			newOffer.productRefName = dynamicTraits["product_ref_name"].ToString();
		}
		
		if(dynamicTraits.ContainsKey("virtual_currency"))
		{
			newOffer.VirtualCurrency = Convert.ToString(dynamicTraits["virtual_currency"]);
		}
		
		if(dynamicTraits.ContainsKey("set_name"))
		{
			newOffer.rewardGroupName = Convert.ToString(dynamicTraits["set_name"]);
		}
		
		if(dynamicTraits.ContainsKey("reward_group_name"))
		{
			newOffer.rewardGroupName = Convert.ToString(dynamicTraits["reward_group_name"]);
		}

		newOffer.Description_Text = Convert.ToString(dynamicTraits["description_text"]);
		newOffer.Price_Text = Convert.ToString(dynamicTraits["price_text"]);
		newOffer.Time_Text = Convert.ToString(dynamicTraits["time_text"]);

		if (dynamicTraits.ContainsKey("badge_big_text"))
		{
			newOffer.BadgeBig_Text = Convert.ToString(dynamicTraits["badge_big_text"]);
		}

		if (dynamicTraits.ContainsKey("badge_small_text"))
		{
			newOffer.BadgeSmall_Text = Convert.ToString(dynamicTraits["badge_small_text"]);
		}

		// The whole traits dictionary is kept, so readers can reach traits that have no named
		// field.
		newOffer.traits = dynamicTraits;

		if(dynamicTraits.ContainsKey("button_action"))
		{
			newOffer.buttonAction = Convert.ToString(dynamicTraits["button_action"]);
		}

		if(dynamicTraits.ContainsKey("button_reference"))
		{
			newOffer.buttonReference = Convert.ToString(dynamicTraits["button_reference"]);
		}

		foreach (KeyValuePair<string, object> entry in dynamicTraits) {
			
			// The icon name is the key text before its first underscore, so "item2_quantity" gives
			// "item2", and a key with no underscore yields the whole key.
			var item = entry.Key.Split(new string[]{"_"}, StringSplitOptions.None)[0];
			
			// Only prefixes containing "item" make icons. iconExists allows one icon per prefix
			// however many keys share it, and each icon field is read from the prefix plus a fixed
			// suffix.
			if (!iconExists(newOffer, item) && item.Contains("item")) {//"item" appears in the inventory icon so we don't try to make two items for it
				var newIcon = new DynamicIcon();
				newIcon.name = item;
				if (dynamicTraits.ContainsKey(item + "_icon_image")) {
					newIcon.IconImage = Convert.ToString(dynamicTraits[item + "_icon_image"]);
				}
				if(dynamicTraits.ContainsKey(item + "_show_badge")) {
					newIcon.ShowBadge = Convert.ToBoolean(dynamicTraits[item + "_show_badge"]);
				}

				if(dynamicTraits.ContainsKey(item + "_savings_value")) {
					newIcon.SavingsValue = Convert.ToString(dynamicTraits[item + "_savings_value"]);
				}

				if(dynamicTraits.ContainsKey(item + "_type")) {
					newIcon.Type = Convert.ToString(dynamicTraits[item + "_type"]);
				}
				if(dynamicTraits.ContainsKey(item + "_quantity")) {
					newIcon.Quantity = Convert.ToString(dynamicTraits[item + "_quantity"]);
				}
				if(dynamicTraits.ContainsKey(item + "_badge_big_text")) {
					newIcon.BadgeBig_Text = Convert.ToString(dynamicTraits[item + "_badge_big_text"]);
				}
				if(dynamicTraits.ContainsKey(item + "_badge_small_text")) {
					newIcon.BadgeSmall_Text = Convert.ToString(dynamicTraits[item + "_badge_small_text"]);
				}
				// The multiplier is set only when a big text exists, and it defaults to 1 when no
				// multiplier key is given.
				if(dynamicTraits.ContainsKey(item + "_big_text")) {
					newIcon.multiplier = 1f;							
					if(dynamicTraits.ContainsKey(item + "_multiplier")) {
						newIcon.multiplier = Convert.ToSingle(dynamicTraits[item + "_multiplier"]);
					}

					newIcon.Big_Text = Convert.ToString(dynamicTraits[item + "_big_text"]);
				}
				if(dynamicTraits.ContainsKey(item + "_small_text")) {
					newIcon.Small_Text = Convert.ToString(dynamicTraits[item + "_small_text"]);
				}

				newOffer.icons.Add(newIcon);
				
			}
		}
		
		var recordTraits = (Dictionary<string, object>)node["record"];

		if (recordTraits.ContainsKey("start_at"))
		{
				// DateTime.MaxValue and DateTime.MinValue are passed as the conversion defaults.
				// If an end falls back to MinValue, the offer fails getCurrentOffers' end check.
				newOffer.userStart = BingoPop.Get().time.StringToDateTime(recordTraits["start_at"].ToString(), DateTime.MaxValue);
		}
		
		if (recordTraits.ContainsKey("end_at"))
		{
				newOffer.userEnd = BingoPop.Get().time.StringToDateTime(recordTraits["end_at"].ToString(), DateTime.MinValue);
			}
		
		if (recordTraits.ContainsKey("id"))
		{
			newOffer.recordId = Convert.ToInt32(recordTraits["id"]);
		}

		return newOffer;
	}
	
	protected override NetworkDataStore GenerateEmptyData()
	{
		return new NDDynamicLimitedOfferStore();
	}
	
	/// <summary>
	/// Linear scan using string Equals, which is an ordinal, case-sensitive match.
	/// </summary>
	public bool iconExists(DynamicLimitedOfferData offer,string iconName){
		for(int i = 0; i < offer.icons.Count; i++){
			if(offer.icons[i].name.Equals(iconName)){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An offer counts as current when it is active and its user end is strictly after the current
	/// UTC time. A new list is built on every call.
	/// </summary>
	public List<DynamicLimitedOfferData> getCurrentOffers(){
		var currentOffers = new List<DynamicLimitedOfferData>();
		foreach(KeyValuePair<string, DynamicLimitedOfferData> entry in ((NDDynamicLimitedOfferStore)GetActiveData()).idToOffer)
		{
			var offerData = entry.Value;

			if (offerData.active && offerData.userEnd > BingoPop.Get().time.UtcNow())
			{
				currentOffers.Add(offerData);
			}
		}
		return currentOffers;
	}
	
	/// <summary>
	/// Returns null for an unknown id; the id must be the string form of the node id.
	/// </summary>
	public DynamicLimitedOfferData GetDynamicLTO(string id)
	{
		if(!((NDDynamicLimitedOfferStore)GetActiveData()).idToOffer.ContainsKey(id))
		{
			return null;
		}
		return ((NDDynamicLimitedOfferStore)GetActiveData()).idToOffer[id];
	}

	public void LogEvent(DynamicLimitedOfferData offer, string eventName)
	{
		var analyticsData = BPAnalyticsLogger.Get().Create("limited_offer", eventName);
		analyticsData.EventData("lto_name", offer.name);
		analyticsData.EventData("duration", offer.duration);
		analyticsData.EventData("price", offer.Price);

		var rewardsData = BingoPop.Get().networkDataController.GetDataSource((int)NetworkDataRef.nd_reward_groups) as NDRewardGroups;
		var purchaseData = BingoPop.Get().networkDataController.GetDataSource((int)NetworkDataRef.nd_purchase_scales) as NDPurchaseScales;

		var rewardGroup = rewardsData.GetRewardGroup(offer.rewardGroupName);
		if (rewardGroup != null && rewardGroup.Rewards != null)
		{
			for (int rewardNo = 0; rewardNo < rewardGroup.Rewards.Count; ++rewardNo)
			{
				var reward = rewardGroup.Rewards[rewardNo];
				// A null reward is skipped but still uses up its number, so key numbers follow
				// list position, and a null second reward leaves no item_2.
				if (reward == null)
				{
					Debug.LogWarning(string.Format("Invalid reward data"));
					continue;
				}

				analyticsData.EventData(mc_sItemPrefix + (rewardNo + 1).ToString(), reward.ItemName);
				
				// Tokens are scaled by the cherry multiplier and cash by the coin multiplier, so a
				// tokens quantity of 10 with cherryMultiplier 1.5 logs 15. Other items are logged
				// unscaled.
				float val = reward.GetQuantity();
				// On Cherry Coin Multipliers
				if (reward.ItemName == "tokens" || reward.ItemName == "cash")
				{
					var purchaseScale = purchaseData.GetCurrentPurchaseScale();
					if (reward.ItemName == "tokens") 
					{
						val *= purchaseScale.cherryMultiplier;
					} else 
					{
						val *= purchaseScale.coinMultiplier;
					}	
					
				}

				// Mathf.RoundToInt returns the even integer for halves, so 2.5 logs 2 and 3.5 logs
				// 4.
				int roundedVal = (int)Mathf.RoundToInt(val);

				analyticsData.EventData(mc_sAmountPrefix + (rewardNo + 1).ToString(), roundedVal.ToString());
			}
		}

		analyticsData.Send();
	}

	/// <summary>
	/// Returns the first current offer whose group name equals the reference, in dictionary
	/// enumeration order, or null if none matches.
	/// </summary>
	public object GetHudData(string resourceReference)
	{
		var currentOffers = getCurrentOffers();

		foreach(DynamicLimitedOfferData offer in currentOffers)
		{
			if (offer.groupName == resourceReference)
			{
				return offer;
			}
		}

		return null;
	}
}

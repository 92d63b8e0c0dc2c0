/*
 * Turns a server response of limited-time offers into a store keyed by offer id, then answers
 * queries over it and logs offer analytics. ValidateResponse checks the response shape, and
 * ProcessJSON walks the data list and hands each node to ParseDynamicOffers. getCurrentOffers,
 * GetDynamicLTO and GetHudData later read the resulting store through GetActiveData. LogEvent
 * reads an offer's reward group and expands it into numbered item and amount fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Velrilix.Library.NetworkData;

using Bingo.Analytics;

namespace Bingo.Deprecated
{
    /// <summary>
    /// Holds parsed offers keyed by the string form of each node's id; ProcessJSON keeps the first
    /// offer seen for a duplicate id.
    /// </summary>
    public class NDDynamicLimitedOfferStore : NetworkDataStore {
        public Dictionary<string, DynamicLimitedOfferData> idToOffer = new Dictionary<string, DynamicLimitedOfferData>();
    };

    /// <summary>
    /// Network data source for dynamic limited-time offers. Parsing reads required keys with the
    /// dictionary indexer, so a node missing one of them throws instead of being skipped.
    /// </summary>
    [Obsolete]
    public class NDDynamicLimitedOffer : BPNetworkData
    {
    	/// <summary>
    	/// Prefixes for the one-based reward keys LogEvent writes, such as item_1 and amount_1.
    	/// </summary>
    	const string mc_sItemPrefix = "item_";
    	const string mc_sAmountPrefix = "amount_";

    	public NDDynamicLimitedOffer() : base()
        {

        }

        public override string GetDataName()
        {
            return "nd_dynamic_limited_offer";
        }

        /// <summary>
        /// Accepts only a dictionary whose "data" value is a List&lt;object&gt;; ProcessJSON casts
        /// on that basis without further checks.
        /// </summary>
        protected override bool ValidateResponse(ref object response)
        {
            Dictionary<string, object> _resultDictionary = response as Dictionary<string, object>;
            if (_resultDictionary == null)
            {
                return false;
            }

            if (!_resultDictionary.ContainsKey("data"))
            {
                return false;
            }

            if (!(_resultDictionary["data"] is List<object>))
            {
                return false;
            }

            return true;
        }

        protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
        {
            NDDynamicLimitedOfferStore _dynamicLTOStore;
            // The out store is assigned before the loop, so the caller gets a store even when no
            // node yields an offer.
            newDataStore = _dynamicLTOStore = new NDDynamicLimitedOfferStore();

            var nodes = (List<object>)((Dictionary<string, object>)response)["data"];
            // The foreach casts each element to a dictionary, so a non-dictionary element throws
            // InvalidCastException.
            foreach (Dictionary<string, object> node in nodes)
            {
                string newId = Convert.ToString(node["id"]);
                // Duplicate ids are skipped before parsing, and nodes that parse to null (no
                // prefab_type) are left out.
                if (!_dynamicLTOStore.idToOffer.ContainsKey(newId))
                {
                    var DynamicOffer = ParseDynamicOffers(node);
                    if (DynamicOffer != null)
                    {
                        _dynamicLTOStore.idToOffer.Add(newId, DynamicOffer);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one offer from a node and returns null only when prefab_type is absent. The
        /// prefab type picks the class: "piggy_bank" creates the piggy bank subclass, while "fancy"
        /// and every other value create the base class, tagged Fancy or Standard.
        /// </summary>
        private DynamicLimitedOfferData ParseDynamicOffers(Dictionary<string, object> node)
        {
            var prefabTypeString = "";
            DynamicLimitedOfferData offer;
            if (node.ContainsKey("prefab_type"))
            {
                prefabTypeString = Convert.ToString(node["prefab_type"]);
                switch (prefabTypeString)
                {
                    case "fancy":
                    {
                        offer = new DynamicLimitedOfferData();
                        offer.prefabType = DynamicLimitedOfferPrefabType.Fancy;
                        break;
                    }
                    case "piggy_bank":
                    {
                        offer = new PiggyBankDynamicLimitedOfferData();
                        offer.prefabType = DynamicLimitedOfferPrefabType.PiggyBank;
                        break;
                    }
                    default:
                    {
                        offer = new DynamicLimitedOfferData();
                        offer.prefabType = DynamicLimitedOfferPrefabType.Standard;
                        break;
                    }
                }
            }
            else
            {
                return null;
            }

            // Load data that exists in every LTO type
            offer.id = Convert.ToInt32(node["id"]);
            offer.name = Convert.ToString(node["name"]);
            offer.active = Convert.ToBoolean(node["active"]);
            offer.versionId = Convert.ToInt32(node["version_id"]);
            if (node.ContainsKeyAndValueNotNull("group_name"))
                offer.groupName = Convert.ToString(node["group_name"]);
            else
                offer.groupName = null;
            if (node.ContainsKeyAndValueNotNull("duration"))
                offer.duration = Convert.ToInt32(node["duration"]);
            if (node.ContainsKeyAndValueNotNull("iteration"))
                offer.iteration = Convert.ToInt32(node["iteration"]);

            // traits and record are required nested dictionaries, and bg_image, show_badge and the
            // three text fields below are required inside traits.
            Dictionary<string, object> traitsNode = (Dictionary<string, object>)node["traits"];
            offer.BGImage = Convert.ToString(traitsNode["bg_image"]);
            offer.ShowBadge = Convert.ToBoolean(traitsNode["show_badge"]);
            if (traitsNode.ContainsKey("price"))
                offer.Price = Convert.ToString(traitsNode["price"]);
            if (traitsNode.ContainsKey("savings_value"))
                offer.SavingsValue = Convert.ToString(traitsNode["savings_value"]);

            // The piggy bank threshold multiplier is read through AsFloat with 1.0 supplied as the
            // default.
            if (offer is PiggyBankDynamicLimitedOfferData)
            {
                (offer as PiggyBankDynamicLimitedOfferData).accumulatedItemsThresholdMultiplier = traitsNode.AsFloat("accumulated_items_threshold_multiplier", 1.0f);
            }
            if (traitsNode.ContainsKey("product_id"))
                offer.productRefName = Convert.ToString(traitsNode["product_id"]);
            // This is checked after product_id, so product_ref_name wins when both are present.
            if (traitsNode.ContainsKey("product_ref_name"))
                offer.productRefName = traitsNode["product_ref_name"].ToString();
            if (traitsNode.ContainsKey("virtual_currency"))
                offer.VirtualCurrency = Convert.ToString(traitsNode["virtual_currency"]);
            if (traitsNode.ContainsKey("set_name")) 
            {
                offer.rewardGroupName = Convert.ToString(traitsNode["set_name"]);
            }
            // Likewise, reward_group_name overrides set_name.
            if (traitsNode.ContainsKey("reward_group_name"))
            {
                offer.rewardGroupName = Convert.ToString(traitsNode["reward_group_name"]);
            }

            offer.Description_Text = Convert.ToString(traitsNode["description_text"]);
            offer.Price_Text = Convert.ToString(traitsNode["price_text"]);
            offer.Time_Text = Convert.ToString(traitsNode["time_text"]);

            if (traitsNode.ContainsKey("badge_big_text"))
                offer.BadgeBig_Text = Convert.ToString(traitsNode["badge_big_text"]);
            if (traitsNode.ContainsKey("badge_small_text"))
                offer.BadgeSmall_Text = Convert.ToString(traitsNode["badge_small_text"]);

            // The whole traits dictionary is kept on the offer as well as the fields copied out of
            // it.
            offer.traits = traitsNode;

            if (traitsNode.ContainsKey("button_action"))
                offer.buttonAction = Convert.ToString(traitsNode["button_action"]);
            if (traitsNode.ContainsKey("button_reference"))
                offer.buttonReference = Convert.ToString(traitsNode["button_reference"]);

			// The text before the first underscore of each trait key names a candidate icon, and
			// any candidate containing "item" becomes one icon, deduplicated by iconExists.
			// Example: the keys item2_type, item2_quantity and item2_big_text yield a single icon
			// named item2 with Type, Quantity and Big_Text set. A key with no underscore uses the
			// whole key as the candidate.
			foreach (KeyValuePair<string, object> kvp in traitsNode)
			{
				string icon = kvp.Key.Split(new string[] {"_"}, StringSplitOptions.None)[0];
				if (!iconExists(offer, icon)) {
					if (icon.Contains ("item")) {
                        DynamicIcon newIcon = new DynamicIcon();
                        newIcon.name = icon;
						if (traitsNode.ContainsKey(icon + "_icon_image"))
							newIcon.IconImage = Convert.ToString (traitsNode [icon + "_icon_image"]);
						if (traitsNode.ContainsKey(icon + "_show_badge"))
							newIcon.ShowBadge = Convert.ToBoolean (traitsNode [icon + "_show_badge"]);
						if (traitsNode.ContainsKey(icon + "_savings_value"))
							newIcon.SavingsValue = Convert.ToString (traitsNode [icon + "_savings_value"]);
						if (traitsNode.ContainsKey(icon + "_type"))
							newIcon.Type = Convert.ToString (traitsNode [icon + "_type"]);
						if (traitsNode.ContainsKey(icon + "_quantity"))
							newIcon.Quantity = Convert.ToString (traitsNode [icon + "_quantity"]);
						if (traitsNode.ContainsKey(icon + "_badge_big_text"))
							newIcon.BadgeBig_Text = Convert.ToString (traitsNode [icon + "_badge_big_text"]);
						if (traitsNode.ContainsKey(icon + "_badge_small_text"))
							newIcon.BadgeSmall_Text = Convert.ToString (traitsNode [icon + "_badge_small_text"]);
						// multiplier defaults to 1.0 only when a big text exists; otherwise it is
						// left untouched.
						if (traitsNode.ContainsKey (icon + "_big_text")) {
							newIcon.multiplier = 1.0f;
							if (traitsNode.ContainsKey(icon + "_multiplier"))
								newIcon.multiplier = Convert.ToSingle (traitsNode [icon + "_multiplier"]);
							newIcon.Big_Text = Convert.ToString (traitsNode [icon + "_big_text"]);
						}
						if (traitsNode.ContainsKey (icon + "_small_text"))
							newIcon.Small_Text = Convert.ToString (traitsNode [icon + "_small_text"]);
						// Icons are appended in the enumeration order of the traits dictionary.
						offer.icons.Add (newIcon);
					}
				}
			}

            // start_at and end_at pass DateTime.MaxValue and DateTime.MinValue as the
            // StringToDateTime default. An end of MinValue fails the userEnd check in
            // getCurrentOffers, so such an offer is never current.
            Dictionary<string, object> recordNode = (Dictionary<string, object>)node["record"];
            if (recordNode.ContainsKey("start_at"))
                offer.userStart = BingoPop.Get().m_time.StringToDateTime(recordNode["start_at"].ToString(), DateTime.MaxValue);
            if (recordNode.ContainsKey("end_at"))
                offer.userEnd = BingoPop.Get().m_time.StringToDateTime(recordNode["end_at"].ToString(), DateTime.MinValue);
            if (recordNode.ContainsKey("id"))
                offer.recordId = Convert.ToInt32(recordNode["id"]);

            return offer;
        }

        /// <summary>
        /// Returns a store with no offers.
        /// </summary>
        protected override NetworkDataStore GenerateEmptyData()
        {
            return new NDDynamicLimitedOfferStore();
        }

    	/// <summary>
    	/// Scans the offer's icons in turn and compares names exactly.
    	/// </summary>
    	public bool iconExists(DynamicLimitedOfferData offer, string iconName) {
    		foreach (var icon in offer.icons) {
    			if (icon.name.Equals(iconName))
    				return true;
    		}
    		return false;
    	}

        /// <summary>
        /// Keeps offers that are active and whose userEnd is later than the current UTC time;
        /// userStart is not checked here.
        /// </summary>
        public List<DynamicLimitedOfferData> getCurrentOffers () {
            List<DynamicLimitedOfferData> offersList = new List<DynamicLimitedOfferData> ();
            var convertedData = ((NDDynamicLimitedOfferStore)GetActiveData ());

            foreach (KeyValuePair<string, DynamicLimitedOfferData> offerPair in convertedData.idToOffer) {
                
                DynamicLimitedOfferData offer = offerPair.Value;

                if (offer.active && offer.userEnd > BingoPop.Get ().m_time.UtcNow ()) {
                    offersList.Add (offer);
                }
            }

            return offersList;
        }

        /// <summary>
        /// Returns null for an unknown id rather than throwing.
        /// </summary>
        public DynamicLimitedOfferData GetDynamicLTO(string id)
        {
            if (!((NDDynamicLimitedOfferStore)GetActiveData()).idToOffer.ContainsKey(id))
                return null;

            return ((NDDynamicLimitedOfferStore)GetActiveData()).idToOffer[id];
        }

    	/*--------------------------------
         * ANALYTICS
         *-------------------------------*/
    	
    	public void LogEvent(DynamicLimitedOfferData offer, string eventName)
        {
    		// Sends one limited_offer event with the offer's name, duration and price, plus item
    		// and amount fields for each reward in its reward group. The event is sent even when
    		// no group is found.
    		var eventLog = BPAnalyticsLogger.Get ().Create ("limited_offer", eventName);
    		eventLog.EventData ("lto_name", offer.name);
            eventLog.EventData ("duration", offer.duration);
            eventLog.EventData ("price", offer.Price);

    		var rewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(offer.rewardGroupName);

            if (rewardGroup != null)
            {
                if (rewardGroup.Rewards != null)
                {
                    // Keys use i + 1, and a null reward is skipped without renumbering, so a null
                    // second reward leaves a gap between item_1 and item_3.
                    for (int i = 0; i < rewardGroup.Rewards.Count; i++)
                    {
                        var reward = rewardGroup.Rewards[i];
                        if (reward == null)
                        {
                            Debug.LogWarning("Invalid reward data");
                            continue;
                        }
                        eventLog.EventData(mc_sItemPrefix + (i  + 1).ToString(), reward.ItemName);
        				var quantity = reward.GetQuantity();
                        // Tokens and cash are scaled by the purchase scale for the player's level.
                        // Example: 100 cash with a coinMultiplier of 1.5 logs 150, and 3 tokens
                        // with a cherryMultiplier of 1.25 give 3.75, logged as 4.
                        if (reward.ItemName == "tokens" || reward.ItemName == "cash")
                        {
                            var purchaseScale = BingoPop.Get().purchaseScales.GetCurrentPurchaseScale(BingoPop.Get().Inventory.Level);
                            if (reward.ItemName == "tokens")
                            {
                                quantity *= purchaseScale.cherryMultiplier;
                            }
                            else
                            {
                                quantity *= purchaseScale.coinMultiplier;
                            }
                        }
        				var roundedQuantity = Mathf.RoundToInt(quantity);
        				eventLog.EventData(mc_sAmountPrefix + (i + 1).ToString(), roundedQuantity.ToString());
                    }
                }
            }

            eventLog.Send();
    	}

    	/// <summary>
    	/// Returns the first current offer whose groupName equals resourceReference, following
    	/// dictionary enumeration order, or null if none matches.
    	/// </summary>
    	public object GetHudData (string resourceReference)
        {
            var currentOffers = getCurrentOffers();

            foreach (var offer in currentOffers)
            {
                if (offer.groupName == resourceReference)
                    return offer;
            }
            return null;
        }
    }
}

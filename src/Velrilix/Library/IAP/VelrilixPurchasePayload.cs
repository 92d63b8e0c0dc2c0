using System;
using System.Collections.Generic;
using Velrilix.Core;

namespace Velrilix.Library.IAP
{
	/// <summary>
	/// What a purchase grants: item quantities by reference, the reference of the offer (a reward
	/// group or sale) and the game's purchase type as an int.
	/// </summary>
	public class VelrilixPurchasePayload
	{
		public Dictionary<string, int> items;
		public string reference;
		public int type;

		public VelrilixPurchasePayload(Dictionary<string, int> newItems, string newReference, int newPurchaseType)
		{
			items = newItems != null ? newItems : new Dictionary<string, int>();
			reference = newReference;
			type = newPurchaseType;
		}

		public string ToJSON()
		{
			return JSONHelper.ToJson(new Dictionary<string, object> { { "items", items }, { "reference", reference }, { "type", type } });
		}

		/// <summary>
		/// A payload from its JSON object ({items, reference, type}); null when it is not one.
		/// </summary>
		public static VelrilixPurchasePayload FromJSON(object json)
		{
			Dictionary<string, object> dict = json as Dictionary<string, object>;
			if (dict == null)
			{
				return null;
			}
			Dictionary<string, int> items = new Dictionary<string, int>();
			Dictionary<string, object> jsonItems = dict.ContainsKey("items") ? dict["items"] as Dictionary<string, object> : null;
			if (jsonItems != null)
			{
				foreach (KeyValuePair<string, object> item in jsonItems)
				{
					items[item.Key] = Convert.ToInt32(item.Value);
				}
			}
			return new VelrilixPurchasePayload(items, dict.ContainsKey("reference") ? Convert.ToString(dict["reference"]) : null, dict.ContainsKey("type") && dict["type"] != null ? Convert.ToInt32(dict["type"]) : 0);
		}
	}
}

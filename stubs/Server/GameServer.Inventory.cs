// Stands in for the game's server: each user's inventory (items with quantities and traits, and the
// version of its format) and the atomic route that carries several requests in one.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		/// <summary>The inventory format the server keeps; a client on an older one upgrades to it.</summary>
		private const int CurrentInventoryVersion = 2;

		private void AddInventoryRoutes()
		{
			On("GET", "users/{id}/inventory", call => WithUser(call, user =>
			{
				JArray items = new JArray();
				foreach (JObject item in user.Inventory.Values)
				{
					items.Add(item);
				}
				return new Reply(new JObject { ["version"] = user.InventoryVersion, ["items"] = items });
			}));

			// Body {updates: {ref: {quantity: absolute, trait: "value", ...}}, version}.
			On("POST", "users/{id}/inventory", call => WithUser(call, user =>
			{
				JObject updates = call.Body["updates"] as JObject ?? new JObject();
				foreach (JProperty update in updates.Properties())
				{
					JObject item;
					if (!user.Inventory.TryGetValue(update.Name, out item))
					{
						item = new JObject { ["ref"] = update.Name, ["quantity"] = 0 };
						user.Inventory[update.Name] = item;
					}
					foreach (JProperty value in ((JObject)update.Value).Properties())
					{
						item[value.Name] = value.Value;
					}
				}
				return new Reply(new JObject { ["inventory_version"] = user.InventoryVersion });
			}));

			// Body {"<path>": <parameters>, ...}: each is answered as a POST of its own, the replies
			// keyed by the same paths.
			On("POST", "users/{id}/atomic", call => WithUser(call, user =>
			{
				JObject replies = new JObject();
				foreach (JProperty part in call.Body.Properties())
				{
					if (part.Name == "bp_header")
					{
						continue;
					}
					Call inner = new Call { Method = "POST", Path = NormalisePath(part.Name), Query = call.Query, Headers = call.Headers, Body = part.Value as JObject ?? new JObject() };
					Reply reply = Dispatch(inner);
					replies[part.Name] = reply.Body;
				}
				return new Reply(replies);
			}));
		}
	}
}

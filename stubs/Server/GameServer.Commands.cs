// Stands in for the game's server: the command queue, commands the server pushes to a user's client
// (inventory_update, leaderboard, force_client_inventory, ...) until the client acknowledges them.
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private void AddCommandRoutes()
		{
			On("GET", "users/{id}/commands", call => WithUser(call, user => new Reply(new JArray(user.Commands))));

			// Body {command_id}; an id that is not queued (the client acknowledges some of its own) is
			// accepted all the same.
			On("POST", "users/{id}/commands/ack", call => WithUser(call, user =>
			{
				int id = (int?)call.Body["command_id"] ?? -1;
				user.Commands.RemoveAll(command => (int)command["id"] == id);
				return new Reply(new JObject { ["command_id"] = id });
			}));
		}

		/// <summary>
		/// Queues a command for a user's client, as the game's back office does (a gift, a leaderboard
		/// result, an inventory correction). Returns its id.
		/// </summary>
		public int QueueCommand(string userId, string name, JObject data, bool multiUser = false)
		{
			lock (m_lock)
			{
				User user = m_users[userId];
				int id = user.NextCommandId++;
				user.Commands.Add(new JObject { ["id"] = id, ["name"] = name, ["data"] = data, ["multi_user"] = multiUser });
				return id;
			}
		}
	}
}

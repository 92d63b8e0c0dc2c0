// Stands in for the game's server: users, login (the game's own and the auth service's), server
// time, the status ping and the census info.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		/// <summary>Units of daily bonus a day (the client spreads one day over them).</summary>
		private const int BaseBonus = 24;

		private class User
		{
			public string Id;
			public string CredentialToken;
			public string InstallToken;
			public string AuthCredential;
			public string FacebookId;
			public long CreatedAt;
			public long LastLoginAt;
			public int Logins;
			public JObject Info = new JObject();
			public int InventoryVersion = CurrentInventoryVersion;
			public Dictionary<string, JObject> Inventory = new Dictionary<string, JObject>();
			public List<JObject> Commands = new List<JObject>();
			public int NextCommandId;
			public Dictionary<string, string> TestGroups = new Dictionary<string, string>();
			public Dictionary<string, JObject> PurchaseRequests = new Dictionary<string, JObject>();
		}

		private readonly Dictionary<string, User> m_users = new Dictionary<string, User>();
		private int m_lastUserId;

		private void AddUserRoutes()
		{
			On("GET", "status", call => new Reply(new JObject { ["status"] = "ok", ["time"] = Now() }));
			On("POST", "users/login_with_credential", LoginWithCredential);
			On("GET", "users/server_time", call => new Reply(new JObject { ["time"] = Now() }));
			On("POST", "users/{id}/info", call => WithUser(call, user =>
			{
				user.Info.Merge(call.Body["info"]);
				return new Reply(new JObject { ["info"] = user.Info });
			}));
			On("POST", "auth/login", AuthLogin);
		}

		/// <summary>
		/// The game's login: a known user id with its credential token logs that user in; anything else
		/// makes a new user with a fresh id and token. Each login gives the device a new install token,
		/// so a device still holding the old one is told it was signed out (device mutex).
		/// </summary>
		private Reply LoginWithCredential(Call call)
		{
			User user;
			string userId = call.Param("user_id");
			if (userId == null || !m_users.TryGetValue(userId, out user) || user.CredentialToken != call.Param("credential_token"))
			{
				user = new User
				{
					Id = (++m_lastUserId).ToString(),
					CredentialToken = Guid.NewGuid().ToString("N"),
					AuthCredential = Guid.NewGuid().ToString("N"),
					CreatedAt = Now(),
				};
				m_users[user.Id] = user;
				Console.WriteLine("GameServer: new user " + user.Id);
			}
			if (call.Param("facebook_id") != null)
			{
				user.FacebookId = call.Param("facebook_id");
			}
			user.InstallToken = Guid.NewGuid().ToString("N");
			user.LastLoginAt = Now();
			user.Logins++;

			string prefix = "users/" + user.Id + "/";
			JObject endpoints = new JObject
			{
				["this"] = "users/" + user.Id,
				["info"] = prefix + "info",
				["inventory"] = prefix + "inventory",
				["atomic"] = prefix + "atomic",
				["get_commands"] = prefix + "commands",
				["ack_commands"] = prefix + "commands/ack",
				["get_iap_data"] = prefix + "iap_data",
				["validate_receipt"] = prefix + "validate_receipt",
				["unclaimed_purchases"] = prefix + "unclaimed_purchases",
				["register_purchase_request"] = prefix + "purchase_requests",
				["cancel_purchase_requests"] = prefix + "purchase_requests/cancel",
				["send_gifts"] = prefix + "send_gifts",
				["receive_gifts"] = prefix + "receive_gifts",
				["reward_gifts"] = prefix + "reward_gifts",
				["ack_announcements"] = prefix + "ack_announcements",
			};
			Reply reply = new Reply(new JObject
			{
				["id"] = user.Id,
				["credential_token"] = user.CredentialToken,
				["time"] = Now(),
				["created_at"] = DateTimeOffset.FromUnixTimeSeconds(user.CreatedAt).UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ"),
				["endpoints"] = endpoints,
				["base_bonus"] = BaseBonus,
				["inventory_version"] = user.InventoryVersion,
				["announcements"] = AnnouncementsFor(user),
			});
			reply.Headers["BINGO-INSTALL-TOKEN"] = user.InstallToken;
			return reply;
		}

		/// <summary>
		/// The auth service's login: the game's session token (legacy_token) or the auth credential
		/// handed out before identifies the user; the reply holds an access token for an hour.
		/// </summary>
		private Reply AuthLogin(Call call)
		{
			string legacyToken = call.Param("legacy_token");
			string credential = call.Param("credential");
			User found = null;
			foreach (User user in m_users.Values)
			{
				if ((legacyToken != null && user.CredentialToken == legacyToken) || (credential != null && user.AuthCredential == credential))
				{
					found = user;
				}
			}
			if (found == null)
			{
				return Reply.Error(401, "unknown credential");
			}

			string claims = new JObject { ["sub"] = found.Id, ["exp"] = Now() + 3600 }.ToString(Newtonsoft.Json.Formatting.None);
			string accessToken = Base64Url("{\"alg\":\"none\"}") + "." + Base64Url(claims) + ".";
			return new Reply(new JObject
			{
				["access_token"] = accessToken,
				["refresh_token"] = Guid.NewGuid().ToString("N"),
				["credential"] = found.AuthCredential,
				["timestamp"] = Now().ToString(),
			});
		}

		private static string Base64Url(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		/// <summary>
		/// Runs handle for the user the path names, or answers 404. A request whose install token is not
		/// the user's latest comes from a device that another login replaced: it is flagged.
		/// </summary>
		private Reply WithUser(Call call, Func<User, Reply> handle)
		{
			User user;
			if (!m_users.TryGetValue(call.Route["id"], out user))
			{
				return Reply.Error(404, "unknown user " + call.Route["id"]);
			}
			Reply reply = handle(user);
			string installToken = call.BPHeader("install_token");
			if (installToken != null && installToken != user.InstallToken)
			{
				reply.Headers["BP-DEVICE-MUTEX-VIOLATION"] = "true";
			}
			return reply;
		}
	}
}

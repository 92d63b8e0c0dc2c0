// Stands in for the game's server: gifts between Facebook friends. A gift is addressed to a
// Facebook id; a user receives the gifts sent to the Facebook id it logged in with, and may send a
// friend another gift a day after the last.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private const int GiftInterval = 24 * 60 * 60;

		// {gift_id, sender_facebook_id, recipient_facebook_id, opened} each.
		private readonly List<JObject> m_gifts = new List<JObject>();

		private JArray ReceivedGifts(User user)
		{
			JArray gifts = new JArray();
			foreach (JObject gift in m_gifts)
			{
				if (user.FacebookId != null && (string)gift["recipient_facebook_id"] == user.FacebookId && !(bool)gift["opened"])
				{
					gifts.Add(new JObject { ["gift_id"] = gift["gift_id"], ["sender_facebook_id"] = gift["sender_facebook_id"] });
				}
			}
			return gifts;
		}

		/// <summary>The friends the user gave a gift to within the last day, and when it may give again.</summary>
		private JArray SentGifts(User user)
		{
			Dictionary<string, long> sendAgainAt = new Dictionary<string, long>();
			foreach (JObject gift in m_gifts)
			{
				long again = (long)gift["sent_at"] + GiftInterval;
				if (user.FacebookId != null && (string)gift["sender_facebook_id"] == user.FacebookId && again > Now())
				{
					sendAgainAt[(string)gift["recipient_facebook_id"]] = again;
				}
			}
			JArray sent = new JArray();
			foreach (KeyValuePair<string, long> recipient in sendAgainAt)
			{
				sent.Add(new JObject { ["recipient_facebook_id"] = recipient.Key, ["send_again_at"] = recipient.Value });
			}
			return sent;
		}

		private void AddGiftingRoutes()
		{
			On("GET", "users/{id}/receive_gifts", call => WithUser(call, user => new Reply(ReceivedGifts(user))));

			// Body {gifts: [{gift_id}]}: the user opens those of its gifts.
			On("POST", "users/{id}/receive_gifts", call => WithUser(call, user =>
			{
				foreach (JToken opened in call.Body["gifts"] as JArray ?? new JArray())
				{
					JObject gift = m_gifts.Find(g => (int)g["gift_id"] == (int)opened["gift_id"] && (string)g["recipient_facebook_id"] == user.FacebookId);
					if (gift != null)
					{
						gift["opened"] = true;
					}
				}
				return new Reply(ReceivedGifts(user));
			}));

			On("GET", "users/{id}/send_gifts", call => WithUser(call, user => new Reply(SentGifts(user))));

			// Body {recipients: [facebook id]}: a gift to each friend not given one in the last day.
			// Only a user signed in with Facebook has friends to give to.
			On("POST", "users/{id}/send_gifts", call => WithUser(call, user =>
			{
				if (user.FacebookId == null)
				{
					return Reply.Error(403, "no Facebook account to send gifts from");
				}
				HashSet<string> recent = new HashSet<string>();
				foreach (JToken sent in SentGifts(user))
				{
					recent.Add((string)sent["recipient_facebook_id"]);
				}
				foreach (JToken recipient in call.Body["recipients"] as JArray ?? new JArray())
				{
					if (recent.Add((string)recipient))
					{
						m_gifts.Add(new JObject { ["gift_id"] = m_gifts.Count + 1, ["sender_facebook_id"] = user.FacebookId, ["recipient_facebook_id"] = (string)recipient, ["opened"] = false, ["sent_at"] = Now() });
					}
				}
				return new Reply(SentGifts(user));
			}));
		}
	}
}

// Stands in for the game's server: the clubs service (a user's club, making, finding and joining
// clubs, their members and the join requests to private clubs). Replies carry errorCode as in the
// client's ClubResponseCode: 0 OK, 3 already a member, 4 club full, 14 club not found.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private class Club
		{
			public JObject Data;
			// {userId, userData, role, clubId} each.
			public List<JObject> Members = new List<JObject>();
			// {id, userId, userData, status, createAt, closeAt} each: applications to a private club.
			public List<JObject> JoinRequests = new List<JObject>();

			public bool HasMember(string userId)
			{
				return Members.Exists(member => (string)member["userId"] == userId);
			}

			public void AddMember(string userId, string userData, string role)
			{
				Members.Add(new JObject { ["userId"] = userId, ["userData"] = userData, ["role"] = role, ["clubId"] = Data["id"] });
				Data["currentMemberCount"] = Members.Count;
			}
		}

		private readonly Dictionary<string, Club> m_clubs = new Dictionary<string, Club>();

		private static Reply ClubReply(int errorCode, string errorMessage, string key = null, JToken value = null)
		{
			JObject body = new JObject { ["errorCode"] = errorCode, ["errorMessage"] = errorMessage };
			if (key != null)
			{
				body[key] = value;
			}
			return new Reply(body);
		}

		private Club ClubOf(string userId)
		{
			foreach (Club club in m_clubs.Values)
			{
				if (club.HasMember(userId))
				{
					return club;
				}
			}
			return null;
		}

		private void AddClubRoutes()
		{
			// Query userId: the clubs the user is a member of.
			On("GET", "clubs/clubs", call =>
			{
				JArray clubs = new JArray();
				Club club = ClubOf(call.Param("userId"));
				if (club != null)
				{
					clubs.Add(club.Data);
				}
				return ClubReply(0, null, "clubs", clubs);
			});

			// Body {club: {description, icon, lang, maxMemberCount, name, isPrivate, region,
			// minimumMemberLevel}, creator: {userData, level, userId}}; the creator owns and joins it.
			On("POST", "clubs/clubs/create", call =>
			{
				string creator = (string)call.Body["creator"]?["userId"];
				if (ClubOf(creator) != null)
				{
					return ClubReply(3, "already a member of a club");
				}
				Club club = new Club { Data = (JObject)call.Body["club"]?.DeepClone() ?? new JObject() };
				foreach (Club existing in m_clubs.Values)
				{
					if (string.Equals((string)existing.Data["name"], (string)club.Data["name"], StringComparison.OrdinalIgnoreCase))
					{
						return ClubReply(17, "a club of that name exists");
					}
				}
				club.Data["id"] = (m_clubs.Count + 1).ToString();
				club.Data["owner"] = creator;
				club.AddMember(creator, (string)call.Body["creator"]?["userData"], "OWNER");
				m_clubs[(string)club.Data["id"]] = club;
				return ClubReply(0, null, "club", club.Data);
			});

			// Query nameMatch (part of the name, any case), minMembers, maxMembers, lang, region,
			// creator (the owner), limit: the clubs that match all given.
			On("GET", "clubs/clubs/search", call =>
			{
				string nameMatch = call.Param("nameMatch");
				int minMembers = int.Parse(call.Param("minMembers") ?? "0");
				int maxMembers = int.Parse(call.Param("maxMembers") ?? int.MaxValue.ToString());
				int limit = int.Parse(call.Param("limit") ?? int.MaxValue.ToString());
				JArray clubs = new JArray();
				foreach (Club club in m_clubs.Values)
				{
					int count = (int)club.Data["currentMemberCount"];
					if (clubs.Count < limit
						&& (nameMatch == null || ((string)club.Data["name"] ?? "").IndexOf(nameMatch, StringComparison.OrdinalIgnoreCase) >= 0)
						&& count >= minMembers && count <= maxMembers
						&& (call.Param("lang") == null || call.Param("lang") == (string)club.Data["lang"])
						&& (call.Param("region") == null || call.Param("region") == (string)club.Data["region"])
						&& (call.Param("creator") == null || call.Param("creator") == (string)club.Data["owner"]))
					{
						clubs.Add(club.Data);
					}
				}
				return ClubReply(0, null, "clubs", clubs);
			});

			On("GET", "clubs/clubs/{club}", call => WithClub(call, club => ClubReply(0, null, "club", club.Data)));

			On("GET", "clubs/clubs/{club}/members", call => WithClub(call, club => ClubReply(0, null, "members", new JArray(club.Members))));

			// Body {executor: {userId, userData}}: joins an open club at once; a private club gets a
			// join request for its owner and admins to answer.
			On("POST", "clubs/clubs/{club}/join", call => WithClub(call, club =>
			{
				string userId = (string)call.Body["executor"]?["userId"];
				string userData = (string)call.Body["executor"]?["userData"];
				if (ClubOf(userId) != null)
				{
					return ClubReply(3, "already a member of a club");
				}
				if ((int)club.Data["currentMemberCount"] >= (int)club.Data["maxMemberCount"])
				{
					return ClubReply(4, "the club is full");
				}
				if ((bool?)club.Data["isPrivate"] == true)
				{
					if (club.JoinRequests.Exists(request => (string)request["userId"] == userId && (string)request["status"] == "OPEN"))
					{
						return ClubReply(30, "a request is open");
					}
					club.JoinRequests.Add(new JObject { ["id"] = Guid.NewGuid().ToString("N"), ["userId"] = userId, ["userData"] = userData, ["status"] = "OPEN", ["createAt"] = Now(), ["closeAt"] = 0 });
					return ClubReply(0, null);
				}
				club.AddMember(userId, userData, "MEMBER");
				return ClubReply(0, null, "club", club.Data);
			}));

			// The user's open applications to private clubs.
			On("GET", "clubs/users/{user}/joinrequests", call =>
			{
				JArray requests = new JArray();
				foreach (Club club in m_clubs.Values)
				{
					foreach (JObject request in club.JoinRequests)
					{
						if ((string)request["userId"] == call.Route["user"] && (string)request["status"] == "OPEN")
						{
							requests.Add(request);
						}
					}
				}
				return ClubReply(0, null, "requests", requests);
			});
		}

		private Reply WithClub(Call call, Func<Club, Reply> handle)
		{
			Club club;
			return m_clubs.TryGetValue(call.Route["club"], out club) ? handle(club) : ClubReply(14, "no such club");
		}
	}
}

// Stands in for the game's server: the clubs service (a user's club, making, finding and joining
// clubs, their members and roles, the join requests to private clubs and invites). Replies carry
// errorCode as in the client's ClubResponseCode: 0 OK, 2 not the invited user, 3 already a member,
// 4 club full, 6 not the owner, 7 not a member, 8 the owner leaves a club with members, 9 not
// owner or admin, 10 executor not a member, 11 acting on oneself, 12 acting on the owner, 13 invited
// already, 14 club not found, 31 blocked by the club, 101/102 no such/closed invite, 103 inviter not
// a member, 104 inviter left the club, 500 no such open join request.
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

			public JObject Member(string userId)
			{
				return Members.Find(member => (string)member["userId"] == userId);
			}

			public void RemoveMember(string userId)
			{
				Members.Remove(Member(userId));
				Data["currentMemberCount"] = Members.Count;
			}

			public bool IsFull()
			{
				return Members.Count >= (int)Data["maxMemberCount"];
			}

			/// <summary>Null when the executor may manage the club: the owner, or when not ownerOnly an admin.</summary>
			public Reply Refuse(string executor, bool ownerOnly)
			{
				JObject member = Member(executor);
				if (member == null)
				{
					return ClubReply(10, "the executor is not a member");
				}
				string role = (string)member["role"];
				if (ownerOnly && role != "OWNER")
				{
					return ClubReply(6, "the executor is not the owner");
				}
				return role == "OWNER" || role == "ADMIN" ? null : ClubReply(9, "the executor is not an owner or admin");
			}

			/// <summary>As Refuse, acting on another member who is not the owner.</summary>
			public Reply Refuse(string executor, string target, bool ownerOnly)
			{
				if (executor == target)
				{
					return ClubReply(11, "the executor acts on themself");
				}
				Reply refused = Refuse(executor, ownerOnly);
				if (refused != null)
				{
					return refused;
				}
				JObject member = Member(target);
				if (member == null)
				{
					return ClubReply(7, "the target is not a member");
				}
				return (string)member["role"] == "OWNER" ? ClubReply(12, "the target is the owner") : null;
			}
		}

		private readonly Dictionary<string, Club> m_clubs = new Dictionary<string, Club>();
		private int m_clubCount;
		// {id, clubId, inviterId, userId, status, createAt} each.
		private readonly List<JObject> m_clubInvites = new List<JObject>();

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
				club.Data["id"] = (++m_clubCount).ToString();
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

			On("GET", "clubs/clubs/{club}/members", call => WithClub(call, club => ClubReply(0, null, "members", new JArray(club.Members)), "members"));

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
				if (club.JoinRequests.Exists(request => (string)request["userId"] == userId && (string)request["status"] == "BLOCKED"))
				{
					return ClubReply(31, "blocked by the club");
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

			// Query adminUserId (an owner or admin): the club's open join requests.
			On("GET", "clubs/clubs/{club}/joins", call => WithClub(call, club =>
				club.Refuse(call.Param("adminUserId"), false) ?? ClubReply(0, null, "requests", new JArray(club.JoinRequests.FindAll(request => (string)request["status"] == "OPEN"))), "requests"));

			// Body {replyAction: ACCEPT|REJECT|BLOCK, executor: {userId}}: an owner or admin answers an
			// open join request; an accepted user joins, a blocked one can't join again.
			On("POST", "clubs/clubs/{club}/join/{join}", call => WithClub(call, club =>
			{
				Reply refused = club.Refuse((string)call.Body["executor"]?["userId"], false);
				if (refused != null)
				{
					return refused;
				}
				JObject request = club.JoinRequests.Find(open => (string)open["id"] == call.Route["join"] && (string)open["status"] == "OPEN");
				if (request == null)
				{
					return ClubReply(500, "no such open join request");
				}
				string action = call.Param("replyAction");
				if (action == "ACCEPT")
				{
					if (ClubOf((string)request["userId"]) != null)
					{
						return ClubReply(3, "already a member of a club");
					}
					if (club.IsFull())
					{
						return ClubReply(4, "the club is full");
					}
					club.AddMember((string)request["userId"], (string)request["userData"], "MEMBER");
				}
				// ACCEPTED, REJECTED or BLOCKED.
				request["status"] = action + "ED";
				request["closeAt"] = Now();
				return ClubReply(0, null);
			}));

			// Body {executor: {userId}, target: {userId, role}}: the owner hands the club on (role OWNER;
			// the old owner becomes an admin), or an owner or admin makes another member ADMIN or MEMBER.
			On("POST", "clubs/clubs/{club}/changerole", call => WithClub(call, club =>
			{
				string executor = (string)call.Body["executor"]?["userId"];
				string target = (string)call.Body["target"]?["userId"];
				string role = (string)call.Body["target"]?["role"];
				Reply refused = club.Refuse(executor, target, role == "OWNER");
				if (refused != null)
				{
					return refused;
				}
				if (role == "OWNER")
				{
					club.Member(executor)["role"] = "ADMIN";
					club.Data["owner"] = target;
				}
				club.Member(target)["role"] = role;
				return ClubReply(0, null);
			}));

			// Body {executor: {userId}, target: {userId}}: an owner or admin removes another member.
			On("POST", "clubs/clubs/{club}/kick", call => WithClub(call, club =>
			{
				string target = (string)call.Body["target"]?["userId"];
				Reply refused = club.Refuse((string)call.Body["executor"]?["userId"], target, false);
				if (refused != null)
				{
					return refused;
				}
				club.RemoveMember(target);
				return ClubReply(0, null);
			}));

			// Body {executor: {userId}}: a member leaves; the owner only as the last member, which
			// closes the club.
			On("POST", "clubs/clubs/{club}/leave", call => WithClub(call, club =>
			{
				string userId = (string)call.Body["executor"]?["userId"];
				JObject member = club.Member(userId);
				if (member == null)
				{
					return ClubReply(7, "not a member of the club");
				}
				if ((string)member["role"] == "OWNER" && club.Members.Count > 1)
				{
					return ClubReply(8, "the owner hands the club on before leaving");
				}
				club.RemoveMember(userId);
				if (club.Members.Count == 0)
				{
					m_clubs.Remove((string)club.Data["id"]);
				}
				return ClubReply(0, null);
			}));

			// Body {description, icon, lang, region, private (any of them), executor: {userId}}: an
			// owner or admin changes the club's details.
			On("POST", "clubs/clubs/{club}/changeproperty", call => WithClub(call, club =>
			{
				Reply refused = club.Refuse((string)call.Body["executor"]?["userId"], false);
				if (refused != null)
				{
					return refused;
				}
				foreach (string property in new[] { "description", "icon", "lang", "region" })
				{
					if (call.Body[property] != null)
					{
						club.Data[property] = call.Body[property];
					}
				}
				if (call.Body["private"] != null)
				{
					club.Data["isPrivate"] = call.Body["private"];
				}
				return ClubReply(0, null, "club", club.Data);
			}));

			// Body {executor: {userId}, target: {userId}}: a member invites a player, once.
			On("POST", "clubs/clubs/{club}/invite", call => WithClub(call, club =>
			{
				string inviter = (string)call.Body["executor"]?["userId"];
				string userId = (string)call.Body["target"]?["userId"];
				if (!club.HasMember(inviter))
				{
					return ClubReply(103, "the inviter is not a member");
				}
				if (club.HasMember(userId))
				{
					return ClubReply(3, "already a member of the club");
				}
				if (m_clubInvites.Exists(invite => (string)invite["clubId"] == call.Route["club"] && (string)invite["inviterId"] == inviter && (string)invite["userId"] == userId))
				{
					return ClubReply(13, "invited already");
				}
				m_clubInvites.Add(new JObject { ["id"] = Guid.NewGuid().ToString("N"), ["clubId"] = call.Route["club"], ["inviterId"] = inviter, ["userId"] = userId, ["status"] = "OPEN", ["createAt"] = DateTime.UtcNow });
				return ClubReply(0, null);
			}));

			// Query user, openOnly: the invites to the user (only the open ones unless openOnly is
			// false), each with its club.
			On("GET", "clubs/invites", call =>
			{
				JArray invites = new JArray();
				foreach (JObject invite in m_clubInvites)
				{
					Club club;
					if ((string)invite["userId"] == call.Param("user") && (call.Param("openOnly") == "false" || (string)invite["status"] == "OPEN")
						&& m_clubs.TryGetValue((string)invite["clubId"], out club))
					{
						JObject listed = (JObject)invite.DeepClone();
						listed["club"] = club.Data.DeepClone();
						invites.Add(listed);
					}
				}
				return ClubReply(0, null, "invites", invites);
			});

			On("POST", "clubs/invites/accept", call => AnswerInvite(call, true));

			On("POST", "clubs/invites/refuse", call => AnswerInvite(call, false));
		}

		// Body {inviteId, executor: {userId, userData}}: the invited user accepts (and joins) or
		// refuses an open invite.
		private Reply AnswerInvite(Call call, bool accept)
		{
			JObject invite = m_clubInvites.Find(listed => (string)listed["id"] == call.Param("inviteId"));
			string userId = (string)call.Body["executor"]?["userId"];
			if (invite == null)
			{
				return ClubReply(101, "no such invite");
			}
			if ((string)invite["status"] != "OPEN")
			{
				return ClubReply(102, "the invite is closed");
			}
			if ((string)invite["userId"] != userId)
			{
				return ClubReply(2, "the user is not invited");
			}
			Club club;
			if (!m_clubs.TryGetValue((string)invite["clubId"], out club))
			{
				return ClubReply(14, "no such club");
			}
			if (accept)
			{
				if (!club.HasMember((string)invite["inviterId"]))
				{
					return ClubReply(104, "the inviter left the club");
				}
				if (ClubOf(userId) != null)
				{
					return ClubReply(3, "already a member of a club");
				}
				if (club.IsFull())
				{
					return ClubReply(4, "the club is full");
				}
				club.AddMember(userId, (string)call.Body["executor"]?["userData"], "MEMBER");
			}
			invite["status"] = accept ? "ACCEPTED" : "REFUSED";
			return ClubReply(0, null);
		}

		/// <summary>
		/// The club of the route; an unknown one answers 14. list names the list the client reads
		/// from the reply, given empty in a refusal.
		/// </summary>
		private Reply WithClub(Call call, Func<Club, Reply> handle, string list = null)
		{
			Club club;
			Reply reply = m_clubs.TryGetValue(call.Route["club"], out club) ? handle(club) : ClubReply(14, "no such club");
			if (list != null && reply.Body[list] == null)
			{
				reply.Body[list] = new JArray();
			}
			return reply;
		}
	}
}

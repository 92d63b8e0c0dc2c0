// Stands in for the game's server: the clubs service, as far as the game's start reaches it (a
// user's club, and making one).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private class Club
		{
			public JObject Data;
			public List<string> Members = new List<string>();
		}

		private readonly Dictionary<string, Club> m_clubs = new Dictionary<string, Club>();

		private void AddClubRoutes()
		{
			// Query userId: the clubs the user is a member of.
			On("GET", "clubs/clubs", call =>
			{
				JArray clubs = new JArray();
				foreach (Club club in m_clubs.Values)
				{
					if (club.Members.Contains(call.Param("userId")))
					{
						clubs.Add(club.Data);
					}
				}
				return new Reply(new JObject { ["errorCode"] = 0, ["clubs"] = clubs });
			});

			// Body {club: {description, icon, lang, maxMemberCount, name, isPrivate, region,
			// minimumMemberLevel}, creator: {userData, level, userId}}; the creator owns and joins it.
			On("POST", "clubs/clubs/create", call =>
			{
				string creator = (string)call.Body["creator"]?["userId"];
				foreach (Club existing in m_clubs.Values)
				{
					if (existing.Members.Contains(creator))
					{
						return new Reply(new JObject { ["errorCode"] = 3, ["errorMessage"] = "already a member of a club" });
					}
				}
				Club club = new Club { Data = (JObject)call.Body["club"]?.DeepClone() ?? new JObject() };
				club.Data["id"] = (m_clubs.Count + 1).ToString();
				club.Data["owner"] = creator;
				club.Data["currentMemberCount"] = 1;
				club.Members.Add(creator);
				m_clubs[(string)club.Data["id"]] = club;
				return new Reply(new JObject { ["errorCode"] = 0, ["club"] = club.Data });
			});
		}
	}
}

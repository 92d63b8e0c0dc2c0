// Stands in for the game's server: the scoreboard service under scoreboard/api (posting scores,
// querying boards, and the results of boards that ended). Boards are made by the first score
// posted to them, with the times the post names.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private class Scoreboard
		{
			public JObject Definition;
			// entityId -> {entityId, data, score}.
			public Dictionary<string, JObject> Entities = new Dictionary<string, JObject>();

			/// <summary>The entities best score first; rank is the place, counted from 1.</summary>
			public List<JObject> Ranked()
			{
				List<JObject> ranked = new List<JObject>(Entities.Values);
				ranked.Sort((a, b) => ((int)b["score"]).CompareTo((int)a["score"]));
				for (int i = 0; i < ranked.Count; i++)
				{
					ranked[i]["rank"] = i + 1;
				}
				return ranked;
			}

			public JObject Self(List<JObject> ranked, string entityId)
			{
				JObject self = ranked.Find(entity => (string)entity["entityId"] == entityId);
				return self ?? new JObject { ["entityId"] = entityId, ["data"] = "", ["score"] = 0, ["rank"] = 0 };
			}
		}

		private readonly Dictionary<string, Scoreboard> m_scoreboards = new Dictionary<string, Scoreboard>();

		private void AddScoreboardRoutes()
		{
			// Body {leaderboards: [{name, startTime, endTime, expireTime}], entity: {entityId, data},
			// score, absolute, segments}: adds the score (sets it when absolute) on each board that is
			// running now; the reply lists those boards with the entity as it stands.
			On("POST", "scoreboard/api/post", call =>
			{
				JObject posted = (JObject)call.Body["entity"] ?? new JObject();
				string entityId = (string)posted["entityId"];
				int score = (int?)call.Body["score"] ?? 0;
				bool absolute = (bool?)call.Body["absolute"] ?? false;
				JArray scoreboards = new JArray();
				foreach (JObject definition in call.Body["leaderboards"] as JArray ?? new JArray())
				{
					string name = (string)definition["name"];
					long now = Now();
					if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(entityId) || (double)definition["startTime"] > now || (double)definition["endTime"] <= now)
					{
						continue;
					}
					Scoreboard board;
					if (!m_scoreboards.TryGetValue(name, out board))
					{
						board = new Scoreboard { Definition = definition };
						m_scoreboards[name] = board;
					}
					JObject entity;
					if (!board.Entities.TryGetValue(entityId, out entity))
					{
						entity = new JObject { ["entityId"] = entityId, ["score"] = 0 };
						board.Entities[entityId] = entity;
					}
					entity["data"] = posted["data"];
					entity["score"] = absolute ? score : (int)entity["score"] + score;
					scoreboards.Add(new JObject { ["leaderboard"] = board.Definition, ["entity"] = board.Self(board.Ranked(), entityId) });
				}
				return new Reply(new JObject { ["scoreboards"] = scoreboards });
			});

			// Body {leaderboards, entityIDs, top, above, below}: for each entity, each board in the
			// order asked, with the entity's own entry, the top entries and those just above and below.
			On("POST", "scoreboard/api/query", call =>
			{
				int top = (int?)call.Body["top"] ?? 0;
				int above = (int?)call.Body["above"] ?? 0;
				int below = (int?)call.Body["below"] ?? 0;
				JObject entityResults = new JObject();
				foreach (JToken id in call.Body["entityIDs"] as JArray ?? new JArray())
				{
					string entityId = (string)id;
					JArray results = new JArray();
					foreach (JObject definition in call.Body["leaderboards"] as JArray ?? new JArray())
					{
						Scoreboard board;
						if (!m_scoreboards.TryGetValue((string)definition["name"] ?? "", out board))
						{
							board = new Scoreboard { Definition = definition };
						}
						List<JObject> ranked = board.Ranked();
						JObject self = board.Self(ranked, entityId);
						int place = (int)self["rank"] - 1;
						results.Add(new JObject
						{
							["leaderboard"] = board.Definition,
							["selfEntity"] = self,
							["topEntities"] = new JArray(ranked.GetRange(0, Math.Min(top, ranked.Count))),
							["aboveEntities"] = new JArray(place < 0 ? new List<JObject>() : ranked.GetRange(Math.Max(0, place - above), place - Math.Max(0, place - above))),
							["belowEntities"] = new JArray(place < 0 ? new List<JObject>() : ranked.GetRange(place + 1, Math.Min(below, ranked.Count - place - 1))),
						});
					}
					entityResults[entityId] = results;
				}
				return new Reply(new JObject { ["entityResults"] = entityResults });
			});

			// Body {entityIDs, lastResultTime}: the boards that ended after lastResultTime, up to now,
			// on which an entity has a score, with its final entry; lastResultTime becomes now.
			On("POST", "scoreboard/api/results", call =>
			{
				double since = (double?)call.Body["lastResultTime"] ?? -1;
				long now = Now();
				JArray leaderboards = new JArray();
				foreach (JToken id in call.Body["entityIDs"] as JArray ?? new JArray())
				{
					foreach (Scoreboard board in m_scoreboards.Values)
					{
						double end = (double)board.Definition["endTime"];
						if (end > since && end <= now && board.Entities.ContainsKey((string)id))
						{
							leaderboards.Add(new JObject { ["leaderboard"] = board.Definition, ["selfEntity"] = board.Self(board.Ranked(), (string)id) });
						}
					}
				}
				return new Reply(new JObject { ["leaderboards"] = leaderboards, ["lastResultTime"] = now });
			});
		}
	}
}

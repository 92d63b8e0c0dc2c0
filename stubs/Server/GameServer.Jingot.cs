// Stands in for the game's server: the A/B test service ("Jingot"). The running tests are those of
// the shipped reference data (M25_JingotTests); each user is put in one group of each, by weight,
// and stays in it.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private readonly Random m_random = new Random();

		private void AddJingotRoutes()
		{
			On("GET", "jingot/running_tests", call =>
			{
				JArray tests = new JArray();
				foreach (JObject test in RunningTests())
				{
					tests.Add(new JObject { ["testName"] = test["reference"], ["state"] = "running" });
				}
				return new Reply(tests);
			});

			// Body {tests: [name, ...], platform, version, filter_criteria: {app_version}}.
			On("POST", "jingot/users/{id}/groups", call => WithUser(call, user =>
			{
				List<string> asked = (call.Body["tests"] as JArray ?? new JArray()).ToObject<List<string>>();
				JArray groups = new JArray();
				foreach (JObject test in RunningTests())
				{
					string name = (string)test["reference"];
					if (!asked.Contains(name))
					{
						continue;
					}
					string group;
					if (!user.TestGroups.TryGetValue(name, out group))
					{
						group = PickGroup(test["abGroups"] as JArray ?? new JArray());
						user.TestGroups[name] = group;
					}
					groups.Add(new JObject { ["testName"] = name, ["groupName"] = group, ["state"] = "running", ["assignedGroup"] = group });
				}
				return new Reply(groups);
			}));
		}

		private List<JObject> RunningTests()
		{
			List<JObject> tests = new List<JObject>();
			foreach (JObject test in Depot("M25_JingotTests"))
			{
				if ((bool?)test["enabled"] != false)
				{
					tests.Add(test);
				}
			}
			return tests;
		}

		/// <summary>A group name at random by the groups' weights.</summary>
		private string PickGroup(JArray abGroups)
		{
			int total = 0;
			foreach (JToken group in abGroups)
			{
				total += (int?)group["weight"] ?? 0;
			}
			int roll = total > 0 ? m_random.Next(total) : 0;
			foreach (JToken group in abGroups)
			{
				roll -= (int?)group["weight"] ?? 0;
				if (roll < 0)
				{
					return (string)group["name"];
				}
			}
			return abGroups.Count > 0 ? (string)abGroups[0]["name"] : null;
		}
	}
}

// Stands in for the game's server: serves the reference data the game ships (src/Resources/
// ReferenceData.json), read from the file at each request.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private const string ReferenceDataFile = "ReferenceData.json";

		private void AddReferenceDataRoutes()
		{
			On("GET", "ref_data_depots", call =>
			{
				JObject all = ReadReferenceData();
				string depots = call.Param("depots");
				if (string.IsNullOrEmpty(depots))
				{
					return new Reply(all);
				}
				JObject wanted = new JObject();
				foreach (string name in depots.Split(','))
				{
					if (all[name] != null)
					{
						wanted[name] = all[name];
					}
				}
				return new Reply(wanted);
			});
		}

		/// <summary>Every depot of the shipped reference data: {"DepotName": [document, ...], ...}.</summary>
		private JObject ReadReferenceData()
		{
			return JObject.Parse(File.ReadAllText(Path.Combine(ResourcesPath, ReferenceDataFile)));
		}

		/// <summary>The documents of one depot, or none.</summary>
		private JArray Depot(string name)
		{
			return ReadReferenceData()[name] as JArray ?? new JArray();
		}

		/// <summary>The content version: changes whenever the reference data file does.</summary>
		private string ContentVersion()
		{
			string file = Path.Combine(ResourcesPath, ReferenceDataFile);
			return File.Exists(file) ? File.GetLastWriteTimeUtc(file).Ticks.ToString() : "0";
		}

		/// <summary>
		/// The env var BINGO_RESOURCES_PATH, else a Resources folder beside the program (the game's build
		/// output), else src/Resources of the checkout the program was built in.
		/// </summary>
		private static string FindResources()
		{
			string setting = Environment.GetEnvironmentVariable("BINGO_RESOURCES_PATH");
			if (!string.IsNullOrEmpty(setting))
			{
				return setting;
			}
			string beside = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (File.Exists(Path.Combine(beside, ReferenceDataFile)))
			{
				return beside;
			}
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "src", "Resources");
				if (Directory.Exists(candidate))
				{
					return candidate;
				}
			}
			return beside;
		}
	}
}

using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Velrilix.Core
{
	/// <summary>
	/// The environment the game runs against (server URLs and debug switches), read from
	/// Resources/Environment.json: "name", "type" (the environment class) and the class's fields.
	/// "{BINGO_SERVER_PORT}" in the file is replaced by that environment variable, else 5080.
	/// </summary>
	public class VelrilixEnvironment : VelrilixObject
	{
		private const string SETTINGS_RESOURCE = "Environment";
		private static VelrilixEnvironment s_current;

		public static VelrilixEnvironment LoadCurrent()
		{
			string port = Environment.GetEnvironmentVariable("BINGO_SERVER_PORT");
			string json = Resources.Load<TextAsset>(SETTINGS_RESOURCE).text.Replace("{BINGO_SERVER_PORT}", string.IsNullOrEmpty(port) ? "5080" : port);
			Type environmentType = Type.GetType((string)JObject.Parse(json)["type"], true);

			s_current = (VelrilixEnvironment)ScriptableObject.CreateInstance(environmentType);
			JsonConvert.PopulateObject(json, s_current);
			return s_current;
		}

		public static string CurrentName()
		{
			return s_current.name;
		}
	}
}

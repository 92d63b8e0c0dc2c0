using System.IO;
using UnityEngine;
using Velrilix.Core;

namespace Velrilix.Legacy
{
	/// <summary>
	/// The user's login to the game server: user id, credential token and the Facebook id it is linked
	/// to. Kept in a file and in PlayerPrefs; a credential with no user id means a fresh install.
	/// </summary>
	public class VelrilixCredential
	{
		private const string kUserIdKey = "velrilix_credential_user_id";
		private const string kTokenKey = "velrilix_credential_token";
		private const string kIdentifierKey = "velrilix_credential_identifier";

		public string UserId;
		public string Token;
		public string Identifier;

		private static string FilePath()
		{
			return Path.Combine(Application.persistentDataPath, "VelrilixCredential.json");
		}

		/// <summary>
		/// The saved credential: from its file, else from PlayerPrefs, else an empty one.
		/// </summary>
		public static VelrilixCredential Load()
		{
			if (File.Exists(FilePath()))
			{
				return JSONHelper.Parse<VelrilixCredential>(File.ReadAllText(FilePath()));
			}

			VelrilixCredential credential = new VelrilixCredential();
			if (PlayerPrefs.HasKey(kUserIdKey))
			{
				credential.UserId = PlayerPrefs.GetString(kUserIdKey);
				credential.Token = PlayerPrefs.GetString(kTokenKey);
				credential.Identifier = PlayerPrefs.GetString(kIdentifierKey);
			}
			return credential;
		}

		public void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath(), JSONHelper.ToJson(this));
		}

		public void SaveToPlayerPrefs()
		{
			PlayerPrefs.SetString(kUserIdKey, UserId);
			PlayerPrefs.SetString(kTokenKey, Token);
			PlayerPrefs.SetString(kIdentifierKey, Identifier ?? string.Empty);
			PlayerPrefs.Save();
		}
	}
}

using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Velrilix.Core
{
	/// <summary>
	/// Saved game files in the private persistent folder. The text is stored base64-encoded.
	/// </summary>
	public static class FileEncryption
	{
		public const string FILE_EXTENSION = ".bp2";

		public static string PrivatePersistentPath()
		{
			string path = Application.persistentDataPath + "/private";
			Directory.CreateDirectory(path);
			return path;
		}

		public static void SaveEncrypted(string path, string text)
		{
			File.WriteAllText(path, Convert.ToBase64String(Encoding.UTF8.GetBytes(text)));
		}

		/// <summary>
		/// The saved text, or null when there is no file.
		/// </summary>
		public static string LoadEncrypted(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}

			return Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText(path)));
		}
	}
}

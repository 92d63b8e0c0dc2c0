using System.IO;

namespace Velrilix.Core
{
	/// <summary>
	/// File access for saved game data.
	/// </summary>
	public static class VelrilixFile
	{
		public static bool Exists(string path)
		{
			return File.Exists(path);
		}

		public static void Delete(string path)
		{
			File.Delete(path);
		}

		public static Stream OpenRead(string path)
		{
			return File.OpenRead(path);
		}

		/// <summary>
		/// Opens the file for writing from its start, emptied; creates it and its folder if missing.
		/// </summary>
		public static Stream OpenWrite(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			return new FileStream(path, FileMode.Create, FileAccess.Write);
		}
	}
}

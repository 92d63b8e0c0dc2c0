// Stands in for the Unity engine: Application, SystemInfo, Screen and Input of a player with no device:
// paths from environment variables (else folders under the temp directory), no touches, no keys.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		internal static void ResetHandlers()
		{
			logMessageReceived = null;
		}

		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null)
			{
				handler(condition, stackTrace, type);
			}
		}

		static string Folder(string variable, string fallback)
		{
			string path = Environment.GetEnvironmentVariable(variable);
			if (string.IsNullOrEmpty(path))
			{
				path = Path.Combine(Path.GetTempPath(), "UnityStandIn", fallback);
			}
			Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath
		{
			// The path comes from an environment variable or a folder under the temp directory,
			// and the folder is created on each read; Unity gives a fixed folder chosen per
			// platform.
			get { return Folder("UNITY_PERSISTENT_DATA_PATH", "PersistentData"); }
		}

		public static string dataPath
		{
			get { return Folder("UNITY_DATA_PATH", "Data"); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(dataPath, "StreamingAssets"); }
		}

		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				{
					return RuntimePlatform.WindowsPlayer;
				}
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
				{
					return RuntimePlatform.OSXPlayer;
				}
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static bool isEditor
		{
			// Fixed false, where Unity reports true when running inside the editor.
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string version
		{
			get { return "1.0.0"; }
		}

		public static string productName
		{
			get { return "BingoPop"; }
		}

		public static string unityVersion
		{
			get { return "2017.4.40f1"; }
		}

		public static SystemLanguage systemLanguage
		{
			// Fixed English; Unity reports the device's language.
			get { return SystemLanguage.English; }
		}

		public static NetworkReachability internetReachability
		{
			// Fixed as reachable over a local network; Unity reports the actual connection,
			// NotReachable when offline.
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static bool runInBackground { get; set; }

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		// Asks the player to quit: OnApplicationQuit goes to all, and the host stops running frames.
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineLoop.Quit();
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42,
		Hungarian = 18
	}

	public static class SystemInfo
	{
		// A stable id: made once and kept in a file under persistentDataPath.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "deviceUniqueIdentifier");
				if (!File.Exists(file))
				{
					File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				}
				return File.ReadAllText(file).Trim();
			}
		}

		public static string deviceModel
		{
			get { return "Stand-in device"; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
		Landscape = 3
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// A fixed portrait phone screen.
	public static class Screen
	{
		public static int width
		{
			// Width, height and dpi are fixed values; Unity reports the real screen, and setting
			// orientation here changes neither width nor height.
			get { return 1080; }
		}

		public static int height
		{
			get { return 1920; }
		}

		public static float dpi
		{
			get { return 440f; }
		}

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	// No keyboard, mouse or touch screen: no key is down, no touch, the pointer at the origin.
	public static class Input
	{
		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static Vector3 acceleration
		{
			get { return new Vector3(0f, -1f, 0f); }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}
	}
}

// Part of the Unity engine stand-in: Application, Screen, SystemInfo, Random, PlayerPrefs (a file) and other device services.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
		Korean = 23,
		Unknown = 43
	}

	public static class Application
	{
		private static string dataFolder;

		// GAME_DATA_PATH, else ~/.game-data
		public static string persistentDataPath
		{
			get
			{
				if (dataFolder == null)
				{
					string setting = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					dataFolder = string.IsNullOrEmpty(setting) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data") : setting;
					Directory.CreateDirectory(dataFolder);
				}
				return dataFolder;
			}
			// Unity's persistentDataPath has no setter; here a set value replaces the folder, and
			// that folder is not created the way the getter's default is.
			set { dataFolder = value; }
		}
		public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
		/// <summary>
		/// Unity gives the player's data folder here; this stub gives the program's own folder,
		/// without a trailing separator.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		// GAME_STREAMING_ASSETS_PATH, else the game's data folder 002_A/Data found above the program's or the current folder
		public static string streamingAssetsPath
		{
			get
			{
				string setting = Environment.GetEnvironmentVariable("GAME_STREAMING_ASSETS_PATH");
				if (!string.IsNullOrEmpty(setting)) return setting;
				foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "002_A", "Data"))) return Path.Combine(d.FullName, "002_A", "Data");
				return Path.Combine(dataPath, "StreamingAssets");
			}
		}

		// GAME_PLATFORM (a RuntimePlatform name), else Android: the game is a phone game
		public static RuntimePlatform platform
		{
			get
			{
				RuntimePlatform p;
				return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM") ?? string.Empty, true, out p) ? p : RuntimePlatform.Android;
			}
		}
		public static string version { get; set; } = "1.0.0";
		public static string unityVersion { get { return "5.6.0f3"; } }
		public static string identifier { get { return "com.game.client"; } }
		public static string bundleIdentifier { get { return identifier; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// This and the network reachability below are fixed, unlike Unity, which reports the
		/// device's language and its current network state.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Korean; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string loadedLevelName { get { return EngineLoop.ActiveSceneName; } }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineLoop.quitRequested = true;
		}
		/// <summary>
		/// This only logs, unlike Unity, which opens the link.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
		[Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		[Obsolete] public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; } = true;
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceModel { get { return "Player stand-in"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceUniqueIdentifier { get { return "player-" + Environment.MachineName; } }
		public static int systemMemorySize { get { return 4096; } }
	}

	public static class QualitySettings
	{
		private static int level;
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class Random
	{
		/// <summary>
		/// Unity seeds its generator from a varying value at startup, but this stub starts from
		/// seed 0, so every run draws the same numbers until InitState is called.
		/// </summary>
		private static System.Random rng = new System.Random(0);

		// the same seed gives the same run; tests and the player may set it
		public static void InitState(int seed) { rng = new System.Random(seed); }
		/// <summary>
		/// Unity's value and float Range can return their upper end; NextDouble stays below 1, so
		/// here they never quite reach it.
		/// </summary>
		public static float value { get { return (float)rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static Vector2 insideUnitCircle { get { float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
	}

	// Kept in persistentDataPath/PlayerPrefs.txt, one "key<TAB>value" a line; saved on every change.
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		private static string Unescape(string s)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		private static void Set(string key, string value) { Values[key] = value; Save(); }
		private static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { float v; return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
		}
		// forgets what was read, so that the file is read again (for tests that change persistentDataPath)
		internal static void Reload() { values = null; }
	}

	public static class GUIUtility
	{
		/// <summary>
		/// This is kept in memory only, unlike Unity, which reads and writes the system clipboard.
		/// </summary>
		public static string systemCopyBuffer { get; set; } = string.Empty;
	}

	// Android's Java bridge: calls are accepted and do nothing (no Java here).
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void Dispose() { }
	}
}

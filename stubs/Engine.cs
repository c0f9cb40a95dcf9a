// Stand-in for the Unity engine: Time, Screen, Application, PlayerPrefs, Debug and Resources.
// Time moves only with the frames Host steps; PlayerPrefs live in a JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>Each frame is one fixed step of fixedDeltaTime (0.02 s) of game time.</summary>
	public static class Time
	{
		static float _time, _fixed = 0.02f;

		public static float time { get { return _time; } }
		public static float deltaTime { get { return _fixed; } }
		public static float fixedDeltaTime { get { return _fixed; } set { _fixed = value; } }

		internal static void Advance()
		{
			_time += _fixed;
		}

		internal static void Reset()
		{
			_time = 0;
		}
	}

	public static class Screen
	{
		static int _width = 800, _height = 600;

		/// <summary>Settable by the host.</summary>
		public static int width { get { return _width; } set { _width = value; } }
		public static int height { get { return _height; } set { _height = value; } }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5, WiiPlayer = 6, WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10,
		Android = 11, NaCl = 12
	}

	public static class Application
	{
		static string _level = "";

		public static string loadedLevelName { get { return _level; } internal set { _level = value; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsWebPlayer; } }

		/// <summary>At the end of the frame: destroys the scene (bar DontDestroyOnLoad roots), then runs
		/// the builder registered with Host.RegisterScene.</summary>
		public static void LoadLevel(string name) { Host.RequestLevel(name); }

		/// <summary>There is no page here: the call is only logged.</summary>
		public static void ExternalEval(string script) { Debug.Log("ExternalEval: " + script); }

		public static void ExternalCall(string functionName, params object[] args)
		{
			List<string> parts = new List<string>();
			foreach (object a in args ?? new object[0])
				parts.Add(a is string ? "\"" + a + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture));
			Debug.Log(string.Format("ExternalCall: {0}({1})", functionName, string.Join(", ", parts.ToArray())));
		}
	}

	/// <summary>Kept in a JSON file so profiles survive a restart; written on every change.</summary>
	public static class PlayerPrefs
	{
		static string _path, _loadedFrom;
		static Dictionary<string, string> _prefs;

		/// <summary>The file: set by the host, else $UNITY_PLAYERPREFS, else PlayerPrefs.json.</summary>
		public static string Path
		{
			get
			{
				if (_path != null) return _path;
				string env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
				return string.IsNullOrEmpty(env) ? "PlayerPrefs.json" : env;
			}
			set
			{
				_path = value;
				_prefs = null;
			}
		}

		static Dictionary<string, string> Prefs
		{
			get
			{
				string p = Path;
				if (_prefs != null && _loadedFrom == p) return _prefs;
				_loadedFrom = p;
				_prefs = null;
				try
				{
					if (File.Exists(p)) _prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(p));
				}
				catch (Exception e)
				{
					Debug.LogWarning(string.Format("PlayerPrefs: can't read {0}: {1}", p, e.Message));
				}
				if (_prefs == null) _prefs = new Dictionary<string, string>();
				return _prefs;
			}
		}

		public static void Save()
		{
			string p = Path;
			string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(p));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(p, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
		}

		static void Set(string key, string value)
		{
			Prefs[key] = value;
			Save();
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Prefs.Remove(key)) Save();
		}

		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Prefs.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
	}

	/// <summary>Writes to the console (unless Host.Quiet) and keeps every line in Host.Log.</summary>
	public static class Debug
	{
		public static void Log(object message) { Write(Text(message), false); }
		public static void LogWarning(object message) { Write("Warning: " + Text(message), true); }
		public static void LogError(object message) { Write("Error: " + Text(message), true); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		static void Write(string line, bool toError)
		{
			Host.Log.Add(line);
			if (Host.Quiet) return;
			if (toError) Console.Error.WriteLine(line);
			else Console.WriteLine(line);
		}
	}

	public static class Resources
	{
		/// <summary>A TextAsset of AppContext.BaseDirectory/Resources/path.txt (or .bytes); null if absent.</summary>
		public static Object Load(string path)
		{
			string stem = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in new string[] { ".txt", ".bytes" })
				if (File.Exists(stem + ext))
				{
					TextAsset t = new TextAsset();
					t.name = System.IO.Path.GetFileName(path);
					t.data = File.ReadAllBytes(stem + ext);
					return t;
				}
			return null;
		}
	}
}

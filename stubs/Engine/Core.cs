// Stand-in of the Unity engine's Time, Input, Debug, Application, SystemInfo, QualitySettings, PlayerPrefs
// and Resources: not the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Time
	{
		static float scaledTime, frameDelta;
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		/// <summary>The stepped frames' unscaled time, for the runner's schedule.</summary>
		internal static float unscaledTime;
		internal static bool inFixedStep;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		public static float time => scaledTime;
		public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
		/// <summary>Real time since the engine started, as Unity's.</summary>
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledTime += dt;
			frameDelta = dt * timeScale;
			scaledTime += frameDelta;
		}

		internal static void Reset()
		{
			scaledTime = unscaledTime = frameDelta = 0;
			frameCount = 0;
			timeScale = 1;
			clock.Restart();
		}
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow
	}

	public static class Input
	{
		/// <summary>Set by the host (the pointer's position on the screen).</summary>
		public static Vector3 mousePosition;
		public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => Engine.up.Contains(key);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogError(object message) => Log("Error: " + message);
		public static void LogException(Exception exception) => Log("Exception: " + exception);
		/// <summary>
		/// Draws nothing in this stub; Unity draws the ray as a line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public enum SystemLanguage { English, Finnish, Unknown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		internal static bool quitRequested;

		public static string persistentDataPath =>
			Environment.GetEnvironmentVariable("JAVELIN_DATA") is string d && d != string.Empty ? d
				: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".javelin");

		public static SystemLanguage systemLanguage
		{
			get
			{
				// Every language but Finnish and English gives Unknown here, where Unity returns
				// the matching SystemLanguage value.
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "fi": return SystemLanguage.Finnish;
					case "en": case "iv": return SystemLanguage.English;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		/// <summary>
		/// Always reports a local-area connection here, even offline; Unity reports the device's
		/// current state.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void Quit()
		{
			PlayerPrefs.Save();
			quitRequested = true;
		}

		/// <summary>
		/// Only logs the URL here; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}

	public static class SystemInfo
	{
		/// <summary>One device for each prefs folder.</summary>
		public static string deviceUniqueIdentifier => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(
			Environment.MachineName + "/" + Environment.UserName + "/" + Path.GetFullPath(Application.persistentDataPath)))).ToLowerInvariant();
	}

	public static class QualitySettings
	{
		static int level = 2;
		internal static void Reset() => level = 2;
		public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => level = Math.Clamp(index, 0, names.Length - 1);
	}

	/// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Store Data
		{
			get
			{
				if (store == null)
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return store;
			}
		}

		internal static void Reload() => store = null;

		public static void SetInt(string key, int value) { DeleteKey(key); Data.Ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); Data.Floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); Data.Strings[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) => Data.Ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Data.Floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Data.Strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);

		public static void DeleteKey(string key)
		{
			Data.Ints.Remove(key);
			Data.Floats.Remove(key);
			Data.Strings.Remove(key);
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>Serves the files of the build output's Resources folder.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
			string file = Directory.Exists(dir)
				? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
			// Only TextAsset loads in this stub; any other T gives null, where Unity loads an
			// asset of that type found at the path.
			if (file == null || typeof(T) != typeof(TextAsset)) return null;
			return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}
}

// Stands in for the engine's services: Time, Debug, Application, PlayerPrefs, Input, Screen, Social, WWW/WWWForm, JsonUtility, Gizmos and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, unscaledD;
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float time => (float)timeD;
		public static float realtimeSinceStartup => (float)unscaledD;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			unscaledD += dt;
			timeD += deltaTime;
		}
		internal static void ResetClock()
		{
			timeD = unscaledD = 0; timeScale = 1; deltaTime = unscaledDeltaTime = 0; frameCount = 0;
		}
	}

	public static class Debug
	{
		// Log prints nothing; errors always go to standard error.
		public static void Log(object message) { }
		public static void Log(object message, Object context) => Log(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
	}

	// Records what a scene's gizmo drawing would show (the engine's editor view draws them).
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static readonly List<(string shape, Vector3 at, float size, Color color)> Drawn = new List<(string, Vector3, float, Color)>();
		public static void DrawSphere(Vector3 center, float radius) => Drawn.Add(("sphere", center, radius, color));
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public static class Application
	{
		/// <summary>
		/// Platform is a settable field that starts as Android, while in Unity it is read-only and
		/// reports the platform that is actually running.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string LastOpenedURL { get; private set; }
		/// <summary>
		/// OpenURL only records the URL, while Unity hands it to the operating system to open.
		/// </summary>
		public static void OpenURL(string url) { LastOpenedURL = url; }
		internal static void ResetState() { LastOpenedURL = null; platform = RuntimePlatform.Android; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		/// <summary>
		/// The new size takes effect at once and the fullscreen flag is ignored, while Unity
		/// applies the new resolution after the current frame ends and uses the flag.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	}

	// In memory; read from and written to a small text file (one "key\ttype\tvalue" a line) only when FilePath is set.
	public static class PlayerPrefs
	{
		public static string FilePath;
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFrom;

		static Dictionary<string, object> Data
		{
			get
			{
				if (FilePath != null && FilePath != loadedFrom)
				{
					loadedFrom = FilePath;
					values.Clear();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] p = line.Split('\t');
							if (p.Length < 3) continue;
							string v = Unescape(p[2]);
							values[Unescape(p[0])] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
						}
				}
				return values;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		/// <summary>
		/// Each Set writes the whole file at once when FilePath is set, while Unity keeps changes
		/// in memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Data[key] = value; Save(); }
		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void Save()
		{
			if (FilePath == null) return;
			var sb = new StringBuilder();
			foreach (var kv in Data)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}
		internal static void ResetMemory() { values.Clear(); loadedFrom = null; }
	}

	// Mouse button and position are set by the host (example, tests); Down/Up edges are computed once a frame.
	public static class Input
	{
		static readonly bool[] mouse = new bool[3], mousePrev = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		public static Vector3 mousePosition { get; private set; }

		public static void SetMouseButton(int button, bool down) => mouse[button] = down;
		public static void SetMousePosition(Vector3 position) => mousePosition = position;

		public static bool GetMouseButtonDown(int b) => mouseDown[b];
		public static bool GetMouseButtonUp(int b) => mouseUp[b];

		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++) { mouseDown[i] = mouse[i] && !mousePrev[i]; mouseUp[i] = !mouse[i] && mousePrev[i]; mousePrev[i] = mouse[i]; }
		}
		internal static void ResetState()
		{
			Array.Clear(mouse); Array.Clear(mousePrev); Array.Clear(mouseDown); Array.Clear(mouseUp);
			mousePosition = Vector3.zero;
		}
	}

	// Requests never reach the network: those to this machine are handed synchronously to Server (set by the game-server
	// stand-in); any other host fails as an unreachable one.
	public class WWW : CustomYieldInstruction
	{
		public static Func<string, Dictionary<string, string>, string> Server;
		public readonly string url;
		public string text { get; }
		public string error { get; }
		public override bool keepWaiting => false;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			var fields = form == null ? new Dictionary<string, string>() : new Dictionary<string, string>(form.fields);
			bool local = new Uri(url).IsLoopback;
			text = local ? Server?.Invoke(url, fields) : null;
			if (text == null) { error = local ? "404 Not Found" : "Cannot connect to destination host"; text = ""; }
		}
	}

	public class WWWForm
	{
		internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) => fields[fieldName] = value;
		public void AddField(string fieldName, int i) => fields[fieldName] = i.ToString();
	}

	// Reads the public fields of a [Serializable] class from JSON text.
	public static class JsonUtility
	{
		static readonly System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
		/// <summary>
		/// Only public fields are filled here, while Unity's JsonUtility also fills private fields
		/// marked SerializeField.
		/// </summary>
		public static T FromJson<T>(string json) => System.Text.Json.JsonSerializer.Deserialize<T>(json, options);
	}

	// The platform's social sign-in: signed out unless a test lets it sign in (Social.localUser.WillSignIn).
	public static class Social
	{
		public static readonly LocalUser localUser = new LocalUser();
	}

	public class LocalUser
	{
		public bool authenticated { get; private set; }
		public bool WillSignIn;
		internal void SignOut() { authenticated = WillSignIn = false; }
		public void Authenticate(Action<bool> callback)
		{
			authenticated = WillSignIn;
			callback?.Invoke(authenticated);
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
	public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }
	// AddComponent adds the required component first when the object lacks it.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type[] types;
		public RequireComponent(params Type[] requiredComponents) { types = requiredComponents; }
	}
}

// Stand-in for Unity's runtime services: Time, Application, Debug, PlayerPrefs (kept in a file under
// persistentDataPath), JsonUtility (handed on to System.Text.Json), Random, Input (set by the host),
// Screen, SystemInfo, the serialization attributes and the engine's enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledTime += dt;
			// realtimeSinceStartup moves by the simulated dt, not by the wall clock as in Unity,
			// so WaitForSecondsRealtime counts frames run rather than real seconds.
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		private static string s_persistentDataPath;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		/// <summary>
		/// platform and internetReachability are settable, with fixed defaults, here; in Unity they
		/// are read-only and report the device.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
				{
					s_persistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
						?? Path.Combine(Path.GetTempPath(), "unity-persistent");
				}
				Directory.CreateDirectory(s_persistentDataPath);
				return s_persistentDataPath;
			}
			// Unity's persistentDataPath is read-only; setting it here also drops the cached
			// preferences, so the next read loads playerprefs.json from the new folder.
			set
			{
				s_persistentDataPath = value;
				PlayerPrefs.Reload();
			}
		}

		public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.example.game";
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>Every URL OpenURL was asked to open, in order (nothing is opened).</summary>
		public static readonly List<string> openedURLs = new List<string>();

		public static void OpenURL(string url) { openedURLs.Add(url); }

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	public static class Debug
	{
		/// <summary>
		/// The stack trace passed to logMessageReceived is always empty here, unlike Unity, which
		/// passes the call stack.
		/// </summary>
		public static void Log(object message) { Application.Log(Format(message), "", LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Application.Log(Format(message), "", LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Application.Log(Format(message), "", LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) Application.Log("Assertion failed", "", LogType.Assert); }
		public static void Assert(bool condition, object message) { if (!condition) Application.Log(Format(message), "", LogType.Assert); }

		private static string Format(object message) { return message == null ? "Null" : message.ToString(); }
	}

	/// <summary>Keeps the preferences in memory and in playerprefs.json under persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> s_values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		private static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return s_values;
			}
		}

		internal static void Reload() { s_values = null; }

		private static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			// Each set writes the whole file at once, whereas Unity writes preferences out on Save
			// or on quit.
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}

	/// <summary>Serializes public and [SerializeField] fields, as Unity's JsonUtility does, through System.Text.Json.</summary>
	public static class JsonUtility
	{
		private static readonly JsonSerializerOptions s_options = Options(false);
		private static readonly JsonSerializerOptions s_pretty = Options(true);

		private static JsonSerializerOptions Options(bool indented)
		{
			var resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(UnityFields);
			return new JsonSerializerOptions { TypeInfoResolver = resolver, WriteIndented = indented, IncludeFields = true };
		}

		private static void UnityFields(JsonTypeInfo info)
		{
			// Only object kinds get the field rules; dictionaries and top-level arrays take
			// System.Text.Json's own handling and serialize, whereas Unity's JsonUtility skips
			// dictionaries and needs a class or struct at the top level.
			if (info.Kind != JsonTypeInfoKind.Object) return;
			info.Properties.Clear();
			foreach (FieldInfo field in Assets.SerializedFields(info.Type))
			{
				JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
				FieldInfo f = field;
				property.Get = o => f.GetValue(o);
				property.Set = (o, v) => f.SetValue(o, v);
				info.Properties.Add(property);
			}
			if (info.CreateObject == null && !info.Type.IsAbstract && !info.Type.IsInterface)
			{
				Type type = info.Type;
				info.CreateObject = () => Activator.CreateInstance(type, true);
			}
		}

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_pretty : s_options);
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			return JsonSerializer.Deserialize(json, type, s_options);
		}
	}

	public static class Random
	{
		private static System.Random s_random = new System.Random();

		public static void InitState(int seed) { s_random = new System.Random(seed); }

		/// <summary>
		/// NextDouble never returns 1, so value and the float Range never reach their upper bound,
		/// unlike Unity, where both are inclusive; a seed given to InitState also yields numbers
		/// other than Unity's.
		/// </summary>
		public static float value { get { return (float)s_random.NextDouble(); } }

		public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }

		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }

	}

	/// <summary>Keys and mouse buttons are set by the host; a "down" lasts for the next frame.</summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }

		/// <summary>The host presses (true) or releases (false) a key.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && s_held.Add(key)) s_down.Add(key);
			if (!down && s_held.Remove(key)) s_up.Add(key);
		}

		/// <summary>The host presses a mouse button for the next frame.</summary>
		public static void SetMouseButtonDown(int button)
		{
			s_down.Add(KeyCode.Mouse0 + button);
		}

		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }

		internal static void EndFrame()
		{
			s_down.Clear();
			s_up.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			s_held.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 320f;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A new identifier is made each run here, while Unity's stays the same on a device.
		/// </summary>
		public static string deviceUniqueIdentifier { get; set; } = Guid.NewGuid().ToString("N");
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal readonly Type m_type;

		public RequireComponent(Type type) { m_type = type; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		LeftShift = 304, LeftControl = 306,
		Mouse0 = 323, Mouse1, Mouse2
	}
}

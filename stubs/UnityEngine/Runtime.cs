/*
 * Stand-in for the engine's runtime services: Time (advanced by Host's frame loop), Input (fed by
 * the host), PlayerPrefs (kept in one file under Application.persistentDataPath), Resources,
 * Debug (console and Host.Log), Application, Screen, Random, SystemInfo and the attributes that
 * the scripts carry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Never restarts here, because LoadLevel only logs; in Unity this counts from the last
		/// scene load.
		/// </summary>
		public static float timeSinceLevelLoad => time;
		/// <summary>
		/// Moves only when Host advances a frame, so it stands still within a frame; Unity reads
		/// the real clock.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		internal static void Reset() { timeScale = 1; deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0; }
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			unscaledTime += dt;
			time += deltaTime;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public enum KeyCode { None, Escape, Return, Space, Backspace, Menu, A, D, S, W, UpArrow, DownArrow, LeftArrow, RightArrow }

	/// <summary>Input as the host fed it for this frame (Host.SetTouch/ReleaseTouch, Host.PressKey).</summary>
	public static class Input
	{
		static readonly Dictionary<int, Vector2> sHeld = new Dictionary<int, Vector2>();
		static readonly Dictionary<int, Touch> sTouches = new Dictionary<int, Touch>();
		static readonly HashSet<KeyCode> sKeysPending = new HashSet<KeyCode>(), sKeysDown = new HashSet<KeyCode>();
		static Vector3 sMouse;

		internal static void Reset() { sHeld.Clear(); sTouches.Clear(); sKeysPending.Clear(); sKeysDown.Clear(); sMouse = Vector3.zero; }
		internal static void SetTouch(int finger, Vector2 pos) => sHeld[finger] = pos;
		internal static void ReleaseTouch(int finger) => sHeld.Remove(finger);
		internal static void PressKey(KeyCode key) => sKeysPending.Add(key);

		internal static void NextFrame()
		{
			sKeysDown.Clear();
			sKeysDown.UnionWith(sKeysPending);
			sKeysPending.Clear();
			foreach (var id in sTouches.Keys.ToArray())
				if (sTouches[id].phase == TouchPhase.Ended) sTouches.Remove(id);
			foreach (var id in sTouches.Keys.ToArray())
				if (!sHeld.ContainsKey(id)) { var t = sTouches[id]; t.phase = TouchPhase.Ended; t.deltaPosition = Vector2.zero; sTouches[id] = t; }
			foreach (var h in sHeld)
			{
				if (sTouches.TryGetValue(h.Key, out var t))
				{
					t.deltaPosition = h.Value - t.position;
					t.phase = t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
					t.position = h.Value;
					sTouches[h.Key] = t;
				}
				else sTouches[h.Key] = new Touch { fingerId = h.Key, position = h.Value, phase = TouchPhase.Began, tapCount = 1 };
			}
			if (sTouches.TryGetValue(0, out var first)) sMouse = first.position;
		}

		public static int touchCount => sTouches.Count;
		public static Touch[] touches => sTouches.Values.OrderBy(t => t.fingerId).ToArray();
		public static Touch GetTouch(int i) => touches[i];
		public static bool touchSupported => true;
		public static bool multiTouchEnabled = true;

		// the first finger also drives the mouse, as on the device
		public static Vector3 mousePosition => sMouse;
		public static bool GetMouseButton(int b) => b == 0 && sTouches.TryGetValue(0, out var t) && t.phase != TouchPhase.Ended;
		public static bool GetMouseButtonDown(int b) => b == 0 && sTouches.TryGetValue(0, out var t) && t.phase == TouchPhase.Began;
		public static bool GetMouseButtonUp(int b) => b == 0 && sTouches.TryGetValue(0, out var t) && t.phase == TouchPhase.Ended;

		public static bool GetKeyDown(KeyCode key) => sKeysDown.Contains(key);
		/// <summary>
		/// True only in the frame after the key was pressed, with no held state; Unity stays true
		/// while the key is held down.
		/// </summary>
		public static bool GetKey(KeyCode key) => sKeysDown.Contains(key);
		/// <summary>
		/// Always false in this stub; Unity is true in the frame the key is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) => false;

		public static Vector3 acceleration => Vector3.zero;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> sData;
		static bool sDirty;
		static PlayerPrefs()
		{
			AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (sDirty) Save(); };
		}
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Dictionary<string, JsonElement> Data
		{
			get
			{
				if (sData == null)
				{
					sData = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return sData;
			}
		}
		/// <summary>Drops what is in memory: the next read comes from the file (a new run).</summary>
		internal static void Reload() { sData = null; sDirty = false; }

		static void Set(string key, object value) { Data[key] = JsonSerializer.SerializeToElement(value); sDirty = true; }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) =>
			Data.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
		/// <summary>
		/// Any stored number reads back, including one set with SetInt; Unity gives the default
		/// when the key holds a different type.
		/// </summary>
		public static float GetFloat(string key, float defaultValue = 0f) =>
			Data.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : defaultValue;
		public static string GetString(string key, string defaultValue = "") =>
			Data.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void DeleteKey(string key) { Data.Remove(key); sDirty = true; }
		public static void DeleteAll() { Data.Clear(); sDirty = true; }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
			sDirty = false;
		}
	}

	public static class Resources
	{
		public static Object Load(string path) => Host.Load(path, typeof(Object));
		public static Object Load(string path, Type type) => Host.Load(path, type);
		public static T Load<T>(string path) where T : Object => (T)Host.Load(path, typeof(T));
		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			string line = kind + message;
			Host.Log.Add(line);
			if (Host.Echo) Console.WriteLine(line);
		}
		public static void Log(object message) => Write("", message);
		public static void Log(object message, Object context) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogError(object message, Object context) => Write("Error: ", message);
		public static void LogException(Exception e) => Write("Exception: ", e);
		public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
		public static void DrawLine(Vector3 a, Vector3 b, Color c = default, float d = 0) { }
		public static void Break() { }
	}

	public enum RuntimePlatform { WindowsEditor, OSXEditor, Android, IPhonePlayer }
	public enum SystemLanguage { Japanese, English, Korean, Chinese, French, German, Spanish, Unknown }

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		/// <summary>The device's language, which the host sets.</summary>
		public static SystemLanguage systemLanguage = SystemLanguage.Japanese;
		public static string version = "1.0";
		public static int targetFrameRate = 60;
		/// <summary>The URLs opened and whether Quit was called, since the last Reset.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitCalled;
		public static string persistentDataPath =>
			Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is string p && p != ""
				? p : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "standin-player");
		public static string temporaryCachePath => Path.Combine(persistentDataPath, "cache");
		public static string dataPath => persistentDataPath;
		internal static void Reset() { OpenedUrls.Clear(); QuitCalled = false; }
		public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
		public static void Quit() { QuitCalled = true; Debug.Log("Application.Quit"); }
		/// <summary>
		/// Only logs the name; Unity would load the scene.
		/// </summary>
		public static void LoadLevel(string name) => Debug.Log("LoadLevel: " + name);
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static bool fullScreen = true;
		public static int sleepTimeout;
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class SystemInfo
	{
		public static string operatingSystem => "Android OS";
		public static string deviceModel => "stand-in device";
		public static string deviceUniqueIdentifier => "standin-device";
	}

	public static class Random
	{
		static System.Random sRandom = new System.Random();
		public static void InitState(int seed) => sRandom = new System.Random(seed);
		public static int Range(int min, int max) => max <= min ? min : sRandom.Next(min, max);
		public static float Range(float min, float max) => min + (float)sRandom.NextDouble() * (max - min);
		public static float value => (float)sRandom.NextDouble();
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	public class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	public class ContextMenu : Attribute { public ContextMenu(string item) { } }
	public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
	}
}

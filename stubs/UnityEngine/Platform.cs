/*
 * Stand-in for the engine's immediate-mode GUI and gizmos (draw nothing: no button is ever
 * pressed) and its bridge to Android's Java classes (no Java here: calls are logged and return
 * defaults, an object where an object is asked, and the external storage is a host folder).
 */
using System;

namespace UnityEngine
{
	public class GUILayoutOption { }
	public static class GUI
	{
		public static bool Button(Rect position, string text) => false;
		public static void Label(Rect position, string text) { }
	}
	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) => false;
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Space(float pixels) { }
		public static void BeginVertical(string style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(string style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static GUILayoutOption Width(float w) => new GUILayoutOption();
		public static GUILayoutOption Height(float h) => new GUILayoutOption();
	}
	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>The device's external storage (a folder under the app's data folder here).</summary>
		public static string ExternalStorage => System.IO.Path.Combine(Application.persistentDataPath, "sdcard");
		readonly string mClassName;
		string mValue;
		public AndroidJavaObject(string className, params object[] args) { mClassName = className; }
		public T Call<T>(string method, params object[] args) => Answer<T>(method, args);
		public void Call(string method, params object[] args) => Answer<object>(method, args);
		public T Get<T>(string field) => Answer<T>(field, null);
		public T GetStatic<T>(string field) => Answer<T>(field, null);
		public T CallStatic<T>(string method, params object[] args) => Answer<T>(method, args);
		public void CallStatic(string method, params object[] args) => Answer<object>(method, args);
		public void Dispose() { }
		// logged; an object-typed answer is another Java object, toString gives its value, and the
		// external storage directory is the folder above
		T Answer<T>(string member, object[] args)
		{
			var shown = new System.Collections.Generic.List<string>();
			foreach (var a in args ?? new object[0]) shown.Add(a is string[] list ? string.Join(",", list) : a?.ToString() ?? "null");
			Debug.Log("Java: " + mClassName + "." + member + "(" + string.Join(", ", shown) + ")");
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(member) { mValue = member == "getExternalStorageDirectory" ? ExternalStorage : null };
			if (typeof(T) == typeof(string) && member == "toString") return (T)(object)(mValue ?? mClassName);
			return default;
		}
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

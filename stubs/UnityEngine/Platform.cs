/*
 * Stand-in for the engine's immediate-mode GUI and gizmos (draw nothing: no button is ever
 * pressed) and its bridge to Android's Java classes (no Java here: calls return defaults).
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
		public AndroidJavaObject(string className, params object[] args) { }
		public T Call<T>(string method, params object[] args) => default;
		public void Call(string method, params object[] args) { }
		public T Get<T>(string field) => default;
		public T GetStatic<T>(string field) => default;
		public T CallStatic<T>(string method, params object[] args) => default;
		public void CallStatic(string method, params object[] args) { }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

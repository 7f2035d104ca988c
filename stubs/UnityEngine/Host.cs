/*
 * Stand-in for the engine's player loop: the host's part of the engine in one static class.
 * It keeps the scene's objects, runs their lifecycle messages (Awake, OnEnable, Start, Update,
 * FixedUpdate, LateUpdate, OnDisable, OnDestroy), SendMessage, Invoke, coroutines, Instantiate
 * and Destroy, steps frames (Tick), holds the input that the host feeds in and the assets that
 * the host registers for Resources.Load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal string mMethodName;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWait;
		internal float mUntil;
		internal bool mDone;
	}
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float mSeconds; public WaitForSeconds(float seconds) { mSeconds = seconds; } }
	public sealed class WaitForSecondsRealtime : YieldInstruction { internal float mSeconds; public WaitForSecondsRealtime(float seconds) { mSeconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> mPredicate;
		public WaitUntil(Func<bool> predicate) { mPredicate = predicate; }
		public override bool keepWaiting => !mPredicate();
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> mPredicate;
		public WaitWhile(Func<bool> predicate) { mPredicate = predicate; }
		public override bool keepWaiting => mPredicate();
	}

	public static class Host
	{
		/// <summary>Length of one frame in seconds of unscaled time.</summary>
		public static float FrameTime = 1f / 60f;
		/// <summary>Every line that Debug wrote since the last Reset.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>Echo the log to the console.</summary>
		public static bool Echo = true;

		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<(Object obj, float at)> sDestroy = new List<(Object, float)>();
		static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		static readonly List<Invocation> sInvokes = new List<Invocation>();
		static readonly List<Action> sLater = new List<Action>();
		static readonly Dictionary<string, Object> sAssets = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> sMethods = new Dictionary<(Type, string, bool), MethodInfo>();

		class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

		/// <summary>Clears the scene, the time, the input, the queues and the registered assets (a new run).</summary>
		public static void Reset()
		{
			foreach (var g in sObjects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
			sObjects.Clear(); sDestroy.Clear(); sCoroutines.Clear(); sInvokes.Clear(); sLater.Clear(); sAssets.Clear();
			Time.Reset(); Input.Reset(); Log.Clear();
			Application.Reset();
			PlayerPrefs.Reload();
		}

		#region input
		/// <summary>Puts a finger down, or moves it, at a screen position (pixels, origin bottom left) from the next frame.</summary>
		public static void SetTouch(Vector2 screenPos, int finger = 0) => Input.SetTouch(finger, screenPos);
		/// <summary>Lifts a finger from the next frame.</summary>
		public static void ReleaseTouch(int finger = 0) => Input.ReleaseTouch(finger);
		/// <summary>Presses a key (the back key is Escape) for the next frame.</summary>
		public static void PressKey(KeyCode key) => Input.PressKey(key);
		#endregion

		#region assets
		/// <summary>Registers an asset that Resources.Load finds by path.</summary>
		public static void Register(string path, Object asset) => sAssets[path] = asset;
		/// <summary>A new prefab root: an object kept out of the scene, to register and instantiate.</summary>
		public static GameObject Asset(string name) => new GameObject(name, true);
		internal static Object Load(string path, Type type)
		{
			// A path that was never registered, or registered with another type, still gives an
			// asset: a new empty GameObject for Object or GameObject, a new instance for other
			// asset types, and null only for a component type; Unity's Resources.Load gives null
			// for a missing path.
			if (sAssets.TryGetValue(path, out var a) && type.IsInstanceOfType(a)) return a;
			if (type == typeof(Object) || type == typeof(GameObject))
				return sAssets[path] = Asset(System.IO.Path.GetFileName(path));
			if (typeof(Component).IsAssignableFrom(type)) return null;
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = System.IO.Path.GetFileName(path);
			return sAssets[path] = o;
		}
		#endregion

		#region scene
		internal static void Register(GameObject g) => sObjects.Add(g);
		internal static IEnumerable<GameObject> Objects() => sObjects.Where(g => !g.mDestroyed && g.InScene).ToArray();
		internal static IEnumerable<Object> FindAll(Type type)
		{
			if (type == typeof(GameObject)) return Objects().Where(g => g.activeInHierarchy);
			return Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents(type));
		}
		static IEnumerable<MonoBehaviour> Behaviours(GameObject g) => g.mComponents.OfType<MonoBehaviour>().Where(b => !b.mDestroyed).ToArray();

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour b && c.gameObject.InScene) Refresh(b);
		}

		/// <summary>Runs Awake, OnEnable and OnDisable where a change of activity asks for them.</summary>
		internal static void Refresh(GameObject g)
		{
			if (g == null || !g.InScene) return;
			foreach (var b in Behaviours(g)) Refresh(b);
			foreach (var ch in g.transform.mChildren.ToArray()) Refresh(ch.gameObject);
		}
		static void Refresh(MonoBehaviour b)
		{
			var g = b.gameObject;
			if (b.mDestroyed || g == null) return;
			if (g.activeInHierarchy && !b.mAwoken)
			{
				b.mAwoken = true;
				Call(b, "Awake");
			}
			bool on = !b.mDestroyed && b.mEnabled && g.activeInHierarchy;
			if (on && !b.mOnEnabled) { b.mOnEnabled = true; Call(b, "OnEnable"); }
			else if (!on && b.mOnEnabled)
			{
				b.mOnEnabled = false;
				if (!g.activeInHierarchy) StopCoroutines(b, c => true);
				Call(b, "OnDisable");
			}
		}
		#endregion

		#region messages
		internal static MethodInfo FindMessage(Type type, string name, bool withArg)
		{
			if (sMethods.TryGetValue((type, name, withArg), out var m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod).ToArray();
				m = ms.FirstOrDefault(x => x.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
				if (m != null) break;
			}
			return sMethods[(type, name, withArg)] = m;
		}

		/// <summary>Calls a message on one behaviour as the engine does; false when it has no such method.</summary>
		internal static bool Call(MonoBehaviour b, string name, object arg = null, bool withArg = false)
		{
			var m = FindMessage(b.GetType(), name, withArg);
			if (m == null) return false;
			object r;
			try
			{
				var ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1)
					args = new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				r = m.Invoke(b, args);
			}
			catch (TargetInvocationException e) when (!Rethrow)
			{
				Debug.LogException(e.InnerException);
				return true;
			}
			catch (TargetInvocationException e)
			{
				// With Rethrow on, its starting value, a script's exception ends the frame with
				// its own stack trace, unlike Unity, which logs it and goes on with the next
				// scripts.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (r is IEnumerator routine) StartCoroutine(b, routine, name);
			return true;
		}
		/// <summary>When true (tests), an exception in a script stops the run instead of being logged.</summary>
		public static bool Rethrow = true;
		#endregion

		#region destroy
		internal static void Destroy(Object o, float t)
		{
			if ((object)o == null || o.mDestroyed) return;
			if (o is GameObject || o is Component) sDestroy.Add((o, Time.time + t));
			else o.mDestroyed = true;
		}
		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.mDestroyed) return;
			if (o is GameObject g)
			{
				foreach (var ch in g.transform.mChildren.ToArray()) DestroyNow(ch.gameObject);
				foreach (var b in Behaviours(g)) DestroyNow(b);
				g.transform.mParent?.mChildren.Remove(g.transform);
				g.transform.mDestroyed = true;
				g.mDestroyed = true;
				sObjects.Remove(g);
			}
			else if (o is MonoBehaviour b)
			{
				StopCoroutines(b, c => true);
				CancelInvoke(b, null);
				if (b.mOnEnabled) { b.mOnEnabled = false; Call(b, "OnDisable"); }
				if (b.mAwoken) Call(b, "OnDestroy");
				b.mDestroyed = true;
				b.gameObject.mComponents.Remove(b);
			}
			else if (o is Component c && !(o is Transform))
			{
				c.mDestroyed = true;
				c.gameObject.mComponents.Remove(c);
			}
		}
		#endregion

		#region instantiate
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if ((object)original == null || original.mDestroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject || original is Component)
			{
				var src = original is Component oc ? oc.gameObject : (GameObject)original;
				var map = new Dictionary<Object, Object>();
				var root = CloneTree(src, map);
				foreach (var pair in map.ToArray()) CopyFields(pair.Key, pair.Value, map);
				root.name = src.name + "(Clone)";
				root.transform.mLocalPosition = src.transform.mLocalPosition;
				root.transform.mLocalRotation = src.transform.mLocalRotation;
				root.transform.mLocalScale = src.transform.mLocalScale;
				if (parent != null) { root.transform.mParent = parent; parent.mChildren.Add(root.transform); }
				if (position.HasValue) root.transform.position = position.Value;
				if (rotation.HasValue) root.transform.rotation = rotation.Value;
				// into the scene
				foreach (var g in root.Tree(true)) { g.mAsset = false; Register(g); }
				Refresh(root);
				return map[original];
			}
			// Assets other than GameObjects and components are copied member by member, so
			// collections and objects they refer to are shared between the original and the copy,
			// unlike Unity's Instantiate, which makes an independent copy.
			var copy = (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			copy.mId = new Object().mId;
			copy.name = original.name + "(Clone)";
			return copy;
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
			g.mActiveSelf = src.mActiveSelf;
			map[src] = g;
			foreach (var c in src.mComponents)
			{
				if (c.mDestroyed) continue;
				if (c is Transform t)
				{
					if (t.GetType() != typeof(Transform)) g.AddComponent(t.GetType());
					map[t] = g.transform;
					continue;
				}
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(nc);
				map[c] = nc;
			}
			foreach (var ch in src.transform.mChildren)
			{
				var cg = CloneTree(ch.gameObject, map);
				cg.transform.mParent = g.transform;
				g.transform.mChildren.Add(cg.transform);
			}
			return g;
		}
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			if (from is GameObject) return;
			bool stub = from.GetType().Assembly == typeof(Host).Assembly;
			for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool stubType = t.Assembly == typeof(Host).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
					if (!stubType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!stubType && !Serializable(f.FieldType)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(Host).Assembly) return true;
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var n) ? n : o;
				case string _: return v;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) nl.Add(Remap(e, map));
					return nl;
			}
			var type = v.GetType();
			if (type.IsPrimitive || type.IsEnum || typeof(Delegate).IsAssignableFrom(type)) return v;
			if (!type.IsSerializable && type.Assembly != typeof(Host).Assembly) return v;
			// a serializable struct or class: copied field by field (a class made by its constructor, so that fields left out of the copy keep their initial values)
			var copy = type.IsValueType ? v : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsNotSerialized) f.SetValue(copy, Remap(f.GetValue(v), map));
			return copy;
		}
		#endregion

		#region invoke
		internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
		{
			if (FindMessage(b.GetType(), method, false) == null) { Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + method + " couldn't be called."); return; }
			sInvokes.Add(new Invocation { owner = b, method = method, at = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour b, string method) => sInvokes.RemoveAll(i => i.owner == (object)b && (method == null || i.method == method));
		internal static bool IsInvoking(MonoBehaviour b, string method) => sInvokes.Any(i => i.owner == (object)b && (method == null || i.method == method));
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string method = null)
		{
			if (routine == null) return null;
			if (!b.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { mOwner = b, mRoutine = routine, mMethodName = method };
			c.mStack.Push(routine);
			sCoroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour b, Func<Coroutine, bool> which)
		{
			foreach (var c in sCoroutines.Where(c => c.mOwner == (object)b && which(c)).ToArray()) { c.mDone = true; sCoroutines.Remove(c); }
		}
		static void Step(Coroutine c)
		{
			while (!c.mDone)
			{
				var top = c.mStack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) when (!Rethrow) { Debug.LogException(e); more = false; c.mStack.Clear(); }
				if (c.mDone) return;
				if (!more)
				{
					c.mStack.Pop();
					if (c.mStack.Count == 0) { c.mDone = true; sCoroutines.Remove(c); return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.mStack.Push(nested); continue; }
				c.mWait = y;
				if (y is WaitForSeconds w) c.mUntil = Time.time + w.mSeconds;
				else if (y is WaitForSecondsRealtime wr) c.mUntil = Time.realtimeSinceStartup + wr.mSeconds;
				return;
			}
		}
		static bool Ready(Coroutine c, bool endOfFrame)
		{
			switch (c.mWait)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time >= c.mUntil;
				case WaitForSecondsRealtime _: return !endOfFrame && Time.realtimeSinceStartup >= c.mUntil;
				case Coroutine other: return !endOfFrame && other.mDone;
				case CustomYieldInstruction y: return !endOfFrame && !y.keepWaiting;
				// Null, WaitForFixedUpdate and any other yielded object resume after Update on a
				// later frame; Unity resumes WaitForFixedUpdate after the next physics step.
				default: return !endOfFrame;
			}
		}
		static void RunCoroutines(bool endOfFrame, Coroutine[] started)
		{
			foreach (var c in sCoroutines.ToArray())
			{
				if (c.mDone || c.mOwner.mDestroyed || (!endOfFrame && Array.IndexOf(started, c) < 0)) continue;
				if (Ready(c, endOfFrame)) Step(c);
			}
		}
		#endregion

		#region frame loop
		/// <summary>Runs an action at the start of the next frame (the answer of a server, a plugin's event).</summary>
		public static void Later(Action action) => sLater.Add(action);

		/// <summary>Steps the given number of frames.</summary>
		public static void Tick(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}
		/// <summary>Steps frames until the given seconds of unscaled time have passed.</summary>
		public static void Run(float seconds)
		{
			Tick(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));
		}
		/// <summary>Steps frames until the condition holds; false when it did not within the frames.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 3600)
		{
			for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Frame(); }
			return condition();
		}

		static void Frame()
		{
			var later = sLater.ToArray(); sLater.Clear();
			foreach (var a in later) a();
			// Each frame's clock step is the fixed FrameTime, not the measured real time between
			// frames as in Unity.
			Time.Advance(FrameTime);
			Input.NextFrame();
			var started = sCoroutines.ToArray();
			var live = Objects().Where(g => g.activeInHierarchy).SelectMany(Behaviours).ToArray();
			foreach (var b in live)
				if (!b.mStarted && b.isActiveAndEnabled) { b.mStarted = true; Call(b, "Start"); }
			// FixedUpdate runs exactly once a frame, just before Update, unlike Unity, whose fixed
			// steps follow their own interval and can run zero or several times in one frame.
			foreach (var b in live) if (b.isActiveAndEnabled && b.mStarted) Call(b, "FixedUpdate");
			foreach (var b in live) if (b.isActiveAndEnabled && b.mStarted) Call(b, "Update");
			foreach (var inv in sInvokes.ToArray())
			{
				if (inv.owner.mDestroyed) { sInvokes.Remove(inv); continue; }
				if (Time.time < inv.at) continue;
				if (inv.repeat > 0) inv.at += inv.repeat; else sInvokes.Remove(inv);
				Call(inv.owner, inv.method);
			}
			RunCoroutines(false, started);
			foreach (var b in live) if (b.isActiveAndEnabled && b.mStarted) Call(b, "LateUpdate");
			RunCoroutines(true, null);
			foreach (var d in sDestroy.ToArray())
				if (d.at <= Time.time) { sDestroy.Remove(d); DestroyNow(d.obj); }
			sObjects.RemoveAll(g => g.mDestroyed);
		}
		#endregion
	}
}

/*
 * Stand-in for the engine's object model: Object (null after Destroy), GameObject, Component,
 * Behaviour, MonoBehaviour and Transform with its parent hierarchy. Lifecycle messages, coroutines,
 * Invoke and Instantiate are run by Host (Host.cs).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int sNextId;
		[NonSerialized] internal int mId = ++sNextId;
		[NonSerialized] internal bool mDestroyed;
		[NonSerialized] internal string mName = "";

		public virtual string name { get => mName; set => mName = value; }
		public int GetInstanceID() => mId;
		public override string ToString() => name + " (" + GetType().Name + ")";

		static bool IsNull(Object o) => (object)o == null || o.mDestroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && mDestroyed;
		public override int GetHashCode() => mId;

		public static void Destroy(Object obj, float t = 0f) => Host.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);
		/// <summary>
		/// Does nothing in this stub; Unity keeps the target from being destroyed when a new scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original, null, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Host.Clone(original, null, null, parent);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Host.Clone(original, position, rotation, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Host.Clone(original, position, rotation, parent);

		public static Object FindObjectOfType(Type type) => Host.FindAll(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type) => Host.FindAll(type).ToArray();
		public static T[] FindObjectsOfType<T>() where T : Object => Host.FindAll(typeof(T)).Cast<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> mComponents = new List<Component>();
		[NonSerialized] internal bool mActiveSelf = true;
		[NonSerialized] internal bool mAsset;
		[NonSerialized] internal Transform mTransform;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			Host.Register(this);
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			mName = name;
			mAsset = asset;
			mTransform = new Transform();
			Attach(mTransform);
		}

		internal void Attach(Component c)
		{
			c.mGameObject = this;
			mComponents.Add(c);
		}

		public Transform transform => mTransform;
		public GameObject gameObject => this;
		public bool activeSelf => mActiveSelf;
		public bool activeInHierarchy
		{
			get
			{
				if (mDestroyed || !mActiveSelf) return false;
				var p = mTransform.mParent;
				return p == null ? !mAsset : p.gameObject.activeInHierarchy;
			}
		}
		internal bool InScene => !mDestroyed && !mTransform.root.gameObject.mAsset;

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			mActiveSelf = value;
			Host.Refresh(this);
		}

		/// <summary>
		/// Only the strings are compared, so an undefined tag just gives false; Unity reports an
		/// error for a tag that is not defined in its tag list.
		/// </summary>
		public bool CompareTag(string t) => tag == t;
		// the engine's old shortcut properties
		public AudioSource audio => GetComponent<AudioSource>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Renderer renderer => GetComponent<Renderer>();
		public Collider2D collider2D => GetComponent<Collider2D>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Camera camera => GetComponent<Camera>();

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is Transform t)
			{
				// a RectTransform takes the place of the Transform
				t.CopyFrom(mTransform);
				mComponents[mComponents.IndexOf(mTransform)] = t;
				t.mGameObject = this;
				mTransform.ReplaceWith(t);
				mTransform = t;
				return t;
			}
			Attach(c);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var need in new[] { r.m_Type0, r.m_Type1 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			Host.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => mComponents.FirstOrDefault(c => !c.mDestroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type) => mComponents.FirstOrDefault(c => !c.mDestroyed && c.GetType().Name == type);
		public T[] GetComponents<T>() => mComponents.Where(c => !c.mDestroyed).OfType<T>().ToArray();
		public Component[] GetComponents(Type type) => mComponents.Where(c => !c.mDestroyed && type.IsInstanceOfType(c)).ToArray();

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && InScene) yield break;
			yield return this;
			foreach (var ch in mTransform.mChildren.ToArray())
				foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => Tree(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		public T GetComponentInParent<T>()
		{
			for (var t = mTransform; t != null; t = t.mParent)
				if (t.gameObject.activeInHierarchy || !t.gameObject.InScene)
				{
					var c = t.gameObject.GetComponent<T>();
					if (c != null) return c;
				}
			return default;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool found = false;
			foreach (var c in mComponents.ToArray())
				if (c is MonoBehaviour b && !b.mDestroyed)
					found |= Host.Call(b, methodName, value, value != null);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options argument is ignored and every object is sent DontRequireReceiver, so
			// nothing is logged when no object in the tree receives the message; Unity reports a
			// missing receiver under RequireReceiver.
			foreach (var g in Tree(false).ToArray()) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name)
		{
			foreach (var g in Host.Objects())
			{
				if (!g.activeInHierarchy) continue;
				if (name.Contains('/'))
				{
					if (g.transform.parent == null && g.transform.Find(name.Substring(name.IndexOf('/') + 1)) is Transform t && g.name == name.Substring(0, name.IndexOf('/')) && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				else if (g.name == name) return g;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => Host.Objects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Objects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		[NonSerialized] internal GameObject mGameObject;
		public GameObject gameObject => mGameObject;
		public Transform transform => mGameObject.transform;
		public string tag { get => mGameObject.tag; set => mGameObject.tag = value; }
		public override string name { get => mGameObject.name; set => mGameObject.name = value; }
		public bool CompareTag(string t) => mGameObject.tag == t;
		// the engine's old shortcut properties
		public AudioSource audio => GetComponent<AudioSource>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Renderer renderer => GetComponent<Renderer>();
		public Collider2D collider2D => GetComponent<Collider2D>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Camera camera => GetComponent<Camera>();
		public Component GetComponent(Type type) => mGameObject.GetComponent(type);
		public T GetComponent<T>() => mGameObject.GetComponent<T>();
		public Component GetComponent(string type) => mGameObject.GetComponent(type);
		public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => mGameObject.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => mGameObject.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => mGameObject.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => mGameObject.SendMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => mGameObject.BroadcastMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled
		{
			get => mEnabled;
			set { if (mEnabled == value) return; mEnabled = value; Host.Refresh(mGameObject); }
		}
		public bool isActiveAndEnabled => mEnabled && mGameObject != null && mGameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool mAwoken, mOnEnabled, mStarted;
		public bool useGUILayout = true;

		public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Host.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Host.CancelInvoke(this, methodName);
		public bool IsInvoking() => Host.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => Host.IsInvoking(this, methodName);

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Host.FindMessage(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
			return Host.StartCoroutine(this, r, methodName);
		}
		public void StopCoroutine(IEnumerator routine) => Host.StopCoroutines(this, c => c.mRoutine == routine);
		public void StopCoroutine(Coroutine routine) => Host.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => Host.StopCoroutines(this, c => c.mMethodName == methodName);
		public void StopAllCoroutines() => Host.StopCoroutines(this, c => true);

		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform mParent;
		[NonSerialized] internal readonly List<Transform> mChildren = new List<Transform>();
		internal Vector3 mLocalPosition;
		internal Quaternion mLocalRotation = Quaternion.identity;
		internal Vector3 mLocalScale = Vector3.one;

		internal void CopyFrom(Transform t)
		{
			mLocalPosition = t.mLocalPosition; mLocalRotation = t.mLocalRotation; mLocalScale = t.mLocalScale;
		}
		internal void ReplaceWith(Transform t)
		{
			t.mParent = mParent;
			if (mParent != null) mParent.mChildren[mParent.mChildren.IndexOf(this)] = t;
			foreach (var c in mChildren) { c.mParent = t; t.mChildren.Add(c); }
			mChildren.Clear();
			mDestroyed = true;
		}

		public Transform parent { get => mParent; set => SetParent(value, true); }
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == mParent) return;
			for (var q = p; q != null; q = q.mParent) if (q == this) return;
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			mParent?.mChildren.Remove(this);
			mParent = p;
			p?.mChildren.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Host.Refresh(gameObject);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Transform root { get { var t = this; while (t.mParent != null) t = t.mParent; return t; } }
		public int childCount => mChildren.Count;
		public Transform GetChild(int i) => mChildren[i];
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.mChildren.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.mParent) if (t == p) return true; return false; }
		/// <summary>
		/// A root always gives 0 here, and SetSiblingIndex below leaves roots unmoved; Unity gives
		/// and changes a root's place among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() => mParent == null ? 0 : mParent.mChildren.IndexOf(this);
		public void SetSiblingIndex(int i) { if (mParent == null) return; mParent.mChildren.Remove(this); mParent.mChildren.Insert(Mathf.Clamp(i, 0, mParent.mChildren.Count), this); }
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public IEnumerator GetEnumerator() => mChildren.ToList().GetEnumerator();

		public Vector3 localPosition { get => mLocalPosition; set => mLocalPosition = value; }
		public Quaternion localRotation { get => mLocalRotation; set => mLocalRotation = value; }
		public Vector3 localScale { get => mLocalScale; set => mLocalScale = value; }
		public Vector3 localEulerAngles { get => mLocalRotation.eulerAngles; set => mLocalRotation = Quaternion.Euler(value); }
		public Vector3 position
		{
			get => mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition);
			set => mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation;
			set => mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale);
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

		public void Translate(Vector3 v, Space space = Space.Self) => position += space == Space.Self ? rotation * v : v;
		public void Translate(float x, float y, float z, Space space = Space.Self) => Translate(new Vector3(x, y, z), space);
		public void Rotate(Vector3 euler, Space space = Space.Self)
		{
			var q = Quaternion.Euler(euler);
			if (space == Space.Self) mLocalRotation = mLocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space space = Space.Self) => Rotate(new Vector3(x, y, z), space);
		public void Rotate(Vector3 axis, float angle, Space space = Space.Self) => Rotate(Quaternion.AngleAxis(angle, axis).eulerAngles, space);
	}

	public enum Space { World, Self }

	public class RectTransform : Transform
	{
		/// <summary>
		/// Anchors are ignored: this is simply the local x and y, while Unity measures the anchored
		/// position from the anchor reference point.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector2 sizeDelta;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Only sizeDelta sets the size here, which matches Unity only while anchorMin equals
		/// anchorMax; with stretched anchors Unity adds the parent's anchored span. For example,
		/// sizeDelta (100, 50) and pivot (0.5, 0.5) give x -50, y -25, width 100, height 50.
		/// </summary>
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}
}

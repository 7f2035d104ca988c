/*
 * Stand-in for the project's modified iTween tween library, written from its callers in src/.
 * A tween is an iTween component added to the target object: it waits "delay" seconds, then moves
 * the position (world, or local with "islocal"), scale, rotation, colour or a plain value from
 * where it starts to where it is asked to go over "time" seconds (scaled time, or unscaled with
 * "ignoretimescale"), eased by "easetype". The From variants jump to the given values at once and
 * tween back. At the end it sends "oncomplete" to "oncompletetarget" (the target by default);
 * ValueTo sends "onupdate" with the current value every frame; "looptype" pingPong runs back and
 * forth without end. A tween that starts (after its delay) replaces a running one of the same kind
 * on the same object; a From tween, which takes the object at once, also replaces a waiting one.
 */
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInBack, easeInOutQuad, easeInOutSine, easeInQuint, easeOutBack, easeOutBackPowerful, easeOutBounce, easeOutElastic, easeOutQuint }
	public enum LoopType { pingPong }

	/// <summary>The keys of the argument table.</summary>
	public static class PARAM_LIST
	{
		public const string X = "x", Y = "y", Z = "z", TIME = "time", DELAY = "delay", EASE_TYPE = "easetype", IS_LOCAL = "islocal",
			CALL_END_METHOD = "oncomplete", CALL_END_METHOD_TARGET = "oncompletetarget", IGNORE_TIME_SCLAE = "ignoretimescale",
			LOOP_TYPE = "looptype", COLOR = "color";
	}

	enum Kind { Move, Scale, Rotate, Color, Value, Shake }

	[NonSerialized] Kind mKind;
	[NonSerialized] Hashtable mArgs;
	[NonSerialized] bool mReady, mRunning;
	[NonSerialized] float mDelay, mTime, mElapsed;
	[NonSerialized] float[] mStart, mEnd;	// x, y, z (or r, g, b, a; or the value)

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, false);
	public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, true);
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale, false);
	public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale, true);
	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate, false);
	public static void RotateFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate, true);
	public static void ColorTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Color, false);
	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value, false);
	public static void ShakeRotation(GameObject target, Hashtable args) => Launch(target, args, Kind.Shake, false);

	/// <summary>Stops every tween on the object where it is.</summary>
	public static void Stop(GameObject target)
	{
		foreach (var t in target.GetComponents<iTween>()) t.Finish();
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, bool from)
	{
		var t = target.AddComponent<iTween>();
		t.mKind = kind;
		t.mArgs = args;
		t.mDelay = Float("delay", args, 0);
		t.mTime = Float("time", args, 1);
		t.mReady = true;
		if (from)
		{
			// the given values are the start: jump there now and tween back to where it was
			t.mEnd = t.Get();
			t.mStart = t.Target(t.mEnd);
			t.Set(t.mStart);
			t.Replace(true);
			t.mRunning = true;
		}
	}

	/// <summary>On starting: a running tween of the same kind on the object stops; so does a waiting one when this takes the object at once (From).</summary>
	void Replace(bool waiting)
	{
		foreach (var old in GetComponents<iTween>())
			if (old != this && (old.mRunning || waiting) && old.mKind == mKind && mKind != Kind.Value) old.Finish();
	}

	void Finish()
	{
		mReady = false;
		Destroy(this);
	}

	void Update()
	{
		if (!mReady) { Destroy(this); return; }
		float dt = Bool("ignoretimescale") ? Time.unscaledDeltaTime : Time.deltaTime;
		if (mDelay > 0)
		{
			mDelay -= dt;
			if (mDelay > 0) return;
			dt = -mDelay;
		}
		if (!mRunning)
		{
			Replace(false);
			mStart = mKind == Kind.Value ? new[] { Float("from", mArgs, 0) } : Get();
			mEnd = mKind == Kind.Value ? new[] { Float("to", mArgs, 0) } : Target(mStart);
			mRunning = true;
		}
		mElapsed += dt;
		float t = mTime <= 0 ? 1 : Mathf.Clamp01(mElapsed / mTime);
		Apply(t);
		if (t < 1) return;
		if (mArgs["looptype"] is LoopType)
		{
			var start = mStart; mStart = mEnd; mEnd = start;
			mElapsed = 0;
			return;
		}
		Finish();
		if (mArgs["oncomplete"] is string method)
			(mArgs["oncompletetarget"] as GameObject ?? gameObject).SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	void Apply(float t)
	{
		float e = Ease(t);
		var v = new float[mStart.Length];
		for (int i = 0; i < v.Length; i++)
		{
			float d = mEnd[i] - mStart[i];
			if (mKind == Kind.Rotate) d = Mathf.DeltaAngle(mStart[i], mEnd[i]);
			// a shake goes back and forth around the start by less and less, and settles on it
			if (mKind == Kind.Shake) v[i] = mStart[i] + d * UnityEngine.Random.Range(-1f, 1f) * (1 - t);
			else v[i] = mStart[i] + d * e;
		}
		if (mKind == Kind.Value)
			(mArgs["onupdatetarget"] as GameObject ?? gameObject).SendMessage((string)mArgs["onupdate"], v[0], SendMessageOptions.DontRequireReceiver);
		else Set(v);
	}

	/// <summary>The end values: the current ones with the asked parts replaced.</summary>
	float[] Target(float[] current)
	{
		var v = (float[])current.Clone();
		if (mArgs["color"] is Color c) v = new[] { c.r, c.g, c.b, c.a };
		string[] keys = mKind == Kind.Color ? new[] { "r", "g", "b", "a" } : new[] { "x", "y", "z" };
		for (int i = 0; i < keys.Length; i++)
			if (mArgs.ContainsKey(keys[i])) v[i] = (mKind == Kind.Shake ? current[i] : 0) + Float(keys[i], mArgs, 0);
		return v;
	}

	float[] Get()
	{
		var tr = transform;
		bool local = Bool("islocal");
		Vector3 p = Vector3.zero;
		switch (mKind)
		{
			case Kind.Move: p = local ? tr.localPosition : tr.position; break;
			case Kind.Scale: p = tr.localScale; break;
			case Kind.Rotate: case Kind.Shake: p = local ? tr.localEulerAngles : tr.eulerAngles; break;
			case Kind.Color:
				Color c = Color.white;
				var s = GetComponentInChildren<tk2dBaseSprite>(true);
				var m = GetComponentInChildren<TextMesh>(true);
				var sr = GetComponentInChildren<SpriteRenderer>(true);
				var rd = GetComponentInChildren<Renderer>(true);
				if (s != null) c = s.color;
				else if (m != null) c = m.color;
				else if (sr != null) c = sr.color;
				else if (rd != null) c = rd.material.color;
				return new[] { c.r, c.g, c.b, c.a };
		}
		return new[] { p.x, p.y, p.z };
	}

	void Set(float[] v)
	{
		var tr = transform;
		bool local = Bool("islocal");
		var p = mKind == Kind.Color ? Vector3.zero : new Vector3(v[0], v[1], v[2]);
		switch (mKind)
		{
			case Kind.Move: if (local) tr.localPosition = p; else tr.position = p; break;
			case Kind.Scale: tr.localScale = p; break;
			case Kind.Rotate: case Kind.Shake: if (local) tr.localEulerAngles = p; else tr.eulerAngles = p; break;
			case Kind.Color:
				var c = new Color(v[0], v[1], v[2], v[3]);
				foreach (var s in GetComponentsInChildren<tk2dBaseSprite>(true)) s.color = c;
				foreach (var m in GetComponentsInChildren<TextMesh>(true)) m.color = c;
				foreach (var r in GetComponentsInChildren<Renderer>(true))
				{
					if (r is SpriteRenderer sr) sr.color = c;
					else r.material.color = c;
				}
				break;
		}
	}

	float Ease(float t)
	{
		const float back = 1.70158f;
		switch (mArgs["easetype"])
		{
			case EaseType.easeInBack: return t * t * ((back + 1) * t - back);
			case EaseType.easeOutBack: return OutBack(t, back);
			case EaseType.easeOutBackPowerful: return OutBack(t, back * 2);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
			case EaseType.easeInOutSine: return (1 - Mathf.Cos(Mathf.PI * t)) / 2;
			case EaseType.easeInQuint: return t * t * t * t * t;
			case EaseType.easeOutQuint: return 1 - Mathf.Pow(1 - t, 5);
			case EaseType.easeOutElastic: return t <= 0 || t >= 1 ? t : Mathf.Pow(2, -10 * t) * Mathf.Sin((10 * t - 0.75f) * 2 * Mathf.PI / 3) + 1;
			case EaseType.easeOutBounce:
				if (t < 1 / 2.75f) return 7.5625f * t * t;
				if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
			default: return t;
		}
	}
	static float OutBack(float t, float s) { t -= 1; return t * t * ((s + 1) * t + s) + 1; }

	bool Bool(string key) => mArgs[key] is bool b && b;
	static float Float(string key, Hashtable args, float def) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : def;
}

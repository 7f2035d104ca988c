/*
 * Stand-in for the engine's built-in components and assets: rendering, camera, 2D physics, audio,
 * particles, animation, textures and sprites. Nothing is drawn, simulated or played: each holds
 * the values that the scripts set and read (AddTorque adds to angularVelocity, Play sets
 * isPlaying). The camera converts between screen and world for an orthographic view.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		Material mMaterial;
		public Material sharedMaterial;
		public Material material
		{
			get { if (mMaterial == null) mMaterial = sharedMaterial != null ? Object.Instantiate(sharedMaterial) : new Material(); return mMaterial; }
			set => mMaterial = value;
		}
		/// <summary>
		/// Bounds are centred on the position with the world scale as their size, unlike Unity,
		/// which takes them from the drawn mesh or sprite.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer
	{
		public float time = 5, startWidth = 1, endWidth = 1;
		public Color startColor = Color.white, endColor = Color.white;
		public void Clear() { }
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public class Font : Object { }
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1;
		public int fontSize;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Font font;
		public float lineSpacing = 1;
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
		public Color backgroundColor = Color.black;
		public bool orthographic = true;
		public float orthographicSize = 5;
		public float depth;
		public RenderTexture targetTexture;
		public float aspect => (float)Screen.width / Screen.height;
		public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		/// <summary>
		/// This is always an orthographic projection from orthographicSize and the screen height,
		/// whatever orthographic holds, and WorldToScreenPoint below does the same; Unity projects
		/// in perspective when orthographic is false.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = orthographicSize * 2 / Screen.height;
			var local = new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float unit = orthographicSize * 2 / Screen.height;
			var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(local.x / unit + Screen.width / 2f, local.y / unit + Screen.height / 2f, local.z);
		}
		public void Render() { }
	}

	public enum ForceMode2D { Force, Impulse }
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }
	public enum CollisionDetectionMode2D { None, Discrete = 0, Continuous = 1 }
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public bool simulated = true;
		public float gravityScale = 1;
		public float mass = 1;
		public float drag, angularDrag = 0.05f;
		public bool fixedAngle;
		public bool freezeRotation;
		public CollisionDetectionMode2D collisionDetectionMode;
		public Vector2 centerOfMass;
		public float rotation { get => transform.eulerAngles.z; set => transform.eulerAngles = new Vector3(0, 0, value); }
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		/// <summary>
		/// The torque or force goes straight into the velocity whatever the mode, with no time step
		/// or inertia (AddForce divides only by mass), unlike Unity's physics.
		/// </summary>
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) { if (!isKinematic) angularVelocity += torque; }
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { if (!isKinematic) velocity += force / mass; }
		public void MovePosition(Vector2 p) => position = p;
		public void MoveRotation(float angle) => rotation = angle;
		public void Sleep() { velocity = Vector2.zero; angularVelocity = 0; }
		public void WakeUp() { }
	}
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public bool isKinematic;
	}
	public class PhysicsMaterial2D : Object { public float bounciness, friction; }
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
		protected virtual Vector2 LocalSize => Vector2.zero;
		public Bounds bounds
		{
			get
			{
				Vector3 c = transform.TransformPoint(offset), s = transform.lossyScale;
				var size = new Vector3(Math.Abs(LocalSize.x * s.x), Math.Abs(LocalSize.y * s.y), 0);
				// a turned box takes the box around its corners
				float a = transform.eulerAngles.z * Mathf.Deg2Rad, cs = Math.Abs(Mathf.Cos(a)), sn = Math.Abs(Mathf.Sin(a));
				return new Bounds(c, new Vector3(size.x * cs + size.y * sn, size.x * sn + size.y * cs, 0));
			}
		}
		/// <summary>
		/// Tests the axis-aligned bounds, so a circle or a turned box also matches points outside
		/// its shape, unlike Unity.
		/// </summary>
		public bool OverlapPoint(Vector2 p) => bounds.Contains(new Vector3(p.x, p.y, bounds.center.z));
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 center { get => offset; set => offset = value; }
		protected override Vector2 LocalSize => size;
	}
	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		protected override Vector2 LocalSize => new Vector2(radius * 2, radius * 2);
	}
	public class PolygonCollider2D : Collider2D { }
	public class EdgeCollider2D : Collider2D { }
	public struct ContactPoint2D { public Vector2 point, normal; public Collider2D collider, otherCollider; }
	/// <summary>What a collision message carries; the host or a test makes it where the engine's physics would.</summary>
	public class Collision2D
	{
		public Collision2D(Collider2D other, Collider2D self = null) { collider = other; otherCollider = self; }
		public Collider2D collider { get; }
		public Collider2D otherCollider { get; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Rigidbody2D rigidbody => collider.attachedRigidbody;
		public ContactPoint2D[] contacts = new ContactPoint2D[0];
		public Vector2 relativeVelocity;
	}

	public class AudioClip : Object { public float length; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time;
		public bool loop, mute, playOnAwake;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop or Pause, even past the clip's length, unlike Unity.
		/// </summary>
		public void Play() => isPlaying = true;
		public void PlayOneShot(AudioClip c, float volumeScale = 1) => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float startSize = 1, startSpeed = 1, startLifetime = 1, duration = 1, gravityModifier;
		public bool loop = true, playOnAwake = true;
		public bool isPlaying { get; private set; }
		public bool isStopped => !isPlaying;
		public int particleCount => isPlaying ? 1 : 0;
		public void Play(bool withChildren = true) { isPlaying = true; if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = true; }
		public void Stop(bool withChildren = true) { isPlaying = false; if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = false; }
		public void Pause(bool withChildren = true) => isPlaying = false;
		public void Clear(bool withChildren = true) { }
		public void Simulate(float t, bool withChildren = true, bool restart = true) { }
		public bool IsAlive(bool withChildren = true) => isPlaying;
	}
	public class ParticleSystemRenderer : Renderer { }

	public class Animator : Behaviour
	{
		public float speed = 1;
		/// <summary>The state that Play started last.</summary>
		public string playing;
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) => playing = stateName;
		/// <summary>
		/// A trigger is taken as a state name and SetBool does nothing, unlike Unity, where both
		/// set parameters that drive transitions.
		/// </summary>
		public void SetTrigger(string name) => playing = name;
		public void SetBool(string name, bool value) { }
	}

	public enum TextureFormat { ARGB32, RGBA32, RGB24, Alpha8 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode;
	}
	public class Texture2D : Texture
	{
		Color[] mPixels;
		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipmap = false)
		{
			this.width = width; this.height = height;
			mPixels = new Color[Math.Max(0, width * height)];
		}
		public static Texture2D whiteTexture => new Texture2D(4, 4);
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) mPixels[y * width + x] = c; }
		public Color GetPixel(int x, int y) => x >= 0 && y >= 0 && x < width && y < height ? mPixels[y * width + x] : Color.clear;
		public Color[] GetPixels() => (Color[])mPixels.Clone();
		public void SetPixels(Color[] c) => mPixels = (Color[])c.Clone();
		public void Apply() { }
		public bool Resize(int w, int h) { width = w; height = h; mPixels = new Color[w * h]; return true; }
		/// <summary>A plain uncompressed image file (the stand-in draws nothing, so only the size matters).</summary>
		public byte[] EncodeToPNG() => Encode("PNG");
		public byte[] EncodeToJPG(int quality = 75) => Encode("JPG");
		byte[] Encode(string kind)
		{
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			w.Write(System.Text.Encoding.ASCII.GetBytes(kind)); w.Write(width); w.Write(height);
			foreach (Color32 c in mPixels) { w.Write(c.r); w.Write(c.g); w.Write(c.b); w.Write(c.a); }
			return ms.ToArray();
		}
		/// <summary>
		/// Accepts any non-empty bytes without decoding them, so the size and pixels stay as they
		/// were, unlike Unity, which replaces them with the decoded image.
		/// </summary>
		public bool LoadImage(byte[] data) => data != null && data.Length > 0;
	}
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active;
		public void Release() { }
	}
	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}
	/// <summary>
	/// Never null: any name gives a new shader, unlike Unity, which gives null for a shader it
	/// can't find.
	/// </summary>
	public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; }
		readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) => mFloats[name] = value;
		public float GetFloat(string name) => mFloats.TryGetValue(name, out float f) ? f : 0;
		/// <summary>
		/// One color serves every property name, unlike Unity, which keeps each color by its name.
		/// </summary>
		public void SetColor(string name, Color c) => color = c;
		public Color GetColor(string name) => color;
	}
	public class Mesh : Object { }
	public class MeshFilter : Component { public Mesh mesh, sharedMesh; }
}

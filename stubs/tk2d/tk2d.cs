/*
 * Stand-in for the 2D Toolkit sprite plugin (tk2d) with the project's own additions
 * (tk2dBaseSprite.GetTextureName, tk2dButton.DefScaleChange). Nothing is drawn: sprites hold their
 * colour, scale and sprite id; a sprite collection gives each sprite name an id as it is first
 * asked for (the art is not here); a button sends its message to its target when clicked.
 */
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();
	public tk2dSpriteDefinition[] spriteDefinitions
	{
		get { var d = new tk2dSpriteDefinition[spriteNames.Count]; for (int i = 0; i < d.Length; i++) d[i] = new tk2dSpriteDefinition { name = spriteNames[i] }; return d; }
	}
	public int Count => spriteNames.Count;
	public int GetSpriteIdByName(string name)
	{
		int i = spriteNames.IndexOf(name);
		if (i < 0) { spriteNames.Add(name); i = spriteNames.Count - 1; }
		return i;
	}
	public string GetName(int id) => id >= 0 && id < spriteNames.Count ? spriteNames[id] : "";
	public tk2dSpriteCollectionData inst => this;
}

public class tk2dBaseSprite : MonoBehaviour
{
	static tk2dSpriteCollectionData sDefaultCollection;
	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (collection == null)
			{
				if (sDefaultCollection == null) sDefaultCollection = Host.Asset("SpriteCollection").AddComponent<tk2dSpriteCollectionData>();
				collection = sDefaultCollection;
			}
			return collection;
		}
		set => collection = value;
	}
	public int spriteId { get => _spriteId; set => _spriteId = value; }
	public Color color { get => _color; set => _color = value; }
	public Vector3 scale { get => _scale; set => _scale = value; }
	public tk2dSpriteDefinition CurrentSprite => new tk2dSpriteDefinition { name = GetTextureName() };

	public int GetSpriteIdByName(string name) => Collection.GetSpriteIdByName(name);
	public void SetSprite(int id) { _spriteId = id; }
	public bool SetSprite(string name) { _spriteId = GetSpriteIdByName(name); return true; }
	public void SetSprite(tk2dSpriteCollectionData c, int id) { Collection = c; _spriteId = id; }
	public bool SetSprite(tk2dSpriteCollectionData c, string name) { Collection = c; return SetSprite(name); }
	/// <summary>The project's addition: the name of the sprite shown.</summary>
	public string GetTextureName() => Collection.GetName(_spriteId);
	public Bounds GetBounds() => new Bounds(Vector3.zero, _scale);
	public Bounds GetUntrimmedBounds() => GetBounds();
	public void Build() { }
	public void ForceBuild() { }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
	public float borderLeft, borderRight, borderTop, borderBottom;
	public bool CreateBoxCollider;
	public void SetBorder(float left, float bottom, float right, float top) { borderLeft = left; borderBottom = bottom; borderRight = right; borderTop = top; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int maxChars = 30;
	public void Commit() { }
}

/// <summary>A tk2d button: a click sends messageName to targetObject and shows the pressed sprite.</summary>
public class tk2dButton : MonoBehaviour
{
	public GameObject targetObject;
	public string messageName = "";
	public string buttonUpSprite = "", buttonDownSprite = "", buttonPressedSprite = "";
	public int buttonUpSpriteId = -1, buttonDownSpriteId = -1, buttonPressedSpriteId = -1;
	public Vector3 defaultScale = Vector3.one;

	public void UpdateSpriteIds()
	{
		var s = GetComponent<tk2dBaseSprite>();
		if (s == null) return;
		buttonUpSpriteId = s.GetSpriteIdByName(buttonUpSprite);
		buttonDownSpriteId = s.GetSpriteIdByName(buttonDownSprite);
		buttonPressedSpriteId = s.GetSpriteIdByName(buttonPressedSprite);
		s.SetSprite(buttonUpSpriteId);
	}
	/// <summary>The project's addition: the scale the button returns to after a press.</summary>
	public void DefScaleChange(Vector3 scale) => defaultScale = scale;

	/// <summary>What the engine does when the player taps the button.</summary>
	public void Click()
	{
		if (!isActiveAndEnabled) return;
		if (targetObject != null && messageName != "") targetObject.SendMessage(messageName, SendMessageOptions.DontRequireReceiver);
	}
}

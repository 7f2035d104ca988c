/*
 * Wraps the tk2dSprite on the same GameObject, whose component is looked up once and cached. It
 * exposes setters for position, scale, colour and sprite name that copy the current value, change
 * one part and write it back. When ENGLISH_CHANGE_FLG is set, Start records the sprite's name as
 * the default. OnEnable then swaps to that name plus the English suffix whenever the saved
 * language is not Japanese, and back otherwise.
 */
using UnityEngine;

/// <summary>
/// Sprite操作用スクリプト
/// </summary>
public class tk2dSpriteController : MonoBehaviour
{
	/// <summary>
	/// Only when this is true is the sprite name ever switched by language; when false, Start and
	/// OnEnable leave the sprite alone.
	/// </summary>
	public bool ENGLISH_CHANGE_FLG = false;

	// デフォルトのCASTNAME
	protected string			mDefTextureName;
	protected tk2dSprite		mThisSprite;
	protected string			mTextureName;
	
	private void Start()
	{
		// Reading TextureName here also fills the mTextureName cache, so the default is the name
		// the sprite showed when the scene loaded.
		mDefTextureName = TextureName;
		
		if(Define.IsEnglishLanguage() && ENGLISH_CHANGE_FLG)
		{
			TextureName = mDefTextureName + Define.TEXTURE_ENGLISH_NAME;
		}
	}
	
	private void OnEnable()
	{
		// Unity calls OnEnable before Start on the first activation, so mDefTextureName is still
		// null then and Start does the first switch. Later re-enables pick up a language change
		// made while the object was hidden.
		if(ENGLISH_CHANGE_FLG && mDefTextureName != null)
		{
			if(Define.IsEnglishLanguage())
			{
				// The comparison skips the sprite-id lookup in the TextureName setter when the
				// right name is already shown.
				if(TextureName != mDefTextureName + Define.TEXTURE_ENGLISH_NAME)
				{
					TextureName = mDefTextureName + Define.TEXTURE_ENGLISH_NAME;
				}
			}
			else
			{
				if(TextureName != mDefTextureName)
				{
					TextureName = mDefTextureName;
				}
			}
		}
	}
	
	//-----------------------------------------------//
	//--基本技術publicメソッド
	// サイズの取得
	//-----------------------------------------------//
	public Vector3 GetSize(){	return Sprite.GetBounds().size;}

	//-----------------------------------------------//
	//--設定系publicメソッド
	//-----------------------------------------------//
	// 位置の設定
	public void SetPositionX(float x)
	{
		// Vector3 is a value type, so a copy is edited and assigned back, leaving the other two
		// axes unchanged.
		Vector3 pos = Sprite.transform.position;
		pos.x = x;
		Sprite.transform.position	= pos;
	}
	public void SetPositionY(float y)
	{
		Vector3 pos = Sprite.transform.position;
		pos.y = y;
		Sprite.transform.position	= pos;
	}

	public void SetPositionZ(float z)
	{
		Vector3 pos = Sprite.transform.position;
		pos.z = z;
		Sprite.transform.position	= pos;
	}

	// 大きさの設定
	public void SetScale(float scale)
	{
		// Only x and y change; z keeps its current value.
		Vector3 tmp_scale = Sprite.scale;
		tmp_scale.x = scale;
		tmp_scale.y = scale;
		Sprite.scale = tmp_scale;
	}

	public void SetScale(float width, float height)
	{
		Vector3 tmp_scale = Sprite.scale;
		tmp_scale.x = width;
		tmp_scale.y = height;

		Sprite.scale = tmp_scale;
	}

	public void SetScale(Vector2 scale)
	{
		SetScale(scale.x, scale.y);
	}

	// CollectionDataの入れ替え
	public void SetCollectionData(tk2dSpriteCollectionData newCollection)
	{
		// Shows sprite id 0 of the new collection. The cached mTextureName is left as it was.
		Sprite.SetSprite(newCollection, 0);
	}

	//-----------------------------------------------//
	//--プロパティ(getter/setter)
	//-----------------------------------------------//
	public tk2dSprite Sprite
	{
		get{
			// If no tk2dSprite is found, the field stays null and GetComponent runs again on the
			// next access.
			if(null ==mThisSprite){
				mThisSprite		=GetComponent<tk2dSprite>();
			}
			return mThisSprite;
		}
	}

	public float ColorR{
		get{
			return Sprite.color.r;
		}
		set{
			Color color = Sprite.color;
			color.r = value;
			Sprite.color = color;
		}
	}

	public float ColorG{
		get{
			return Sprite.color.g;
		}
		set{
			Color color = Sprite.color;
			color.g = value;
			Sprite.color = color;
		}
	}

	public float ColorB{
		get{
			return Sprite.color.b;
		}
		set{
			Color color = Sprite.color;
			color.b = value;
			Sprite.color = color;
		}
	}

	public float ColorA{
		get{
			return Sprite.color.a;
		}
		set{
			Color color = Sprite.color;
			color.a = value;
			Sprite.color = color;
		}
	}

	public Color SpriteColor{
		get{ return Sprite.color;	}
		set{ Sprite.color = value;	}
	}

	// 外部ファイルのCut名を取得or変更
	public string TextureName{
		get{

			// The name is fetched from the sprite only once. After that, reads return the cache,
			// which the setter also updates.
			if(mTextureName == null){
				if(Sprite == null)
				{
					Debug.Log("Name = " + gameObject.name);
				}
				mTextureName = Sprite.GetTextureName();
			}

			return mTextureName;
		}
		set{
			mTextureName = value;
			Sprite.spriteId = Sprite.GetSpriteIdByName (value);
		}
	}

	// 大きさの取得or設定
	public Vector2 Scale{ get{ return Sprite.scale; } set{ SetScale(value); }}
	/// <summary>
	/// ScaleX and ScaleY each change one axis and keep the other two.
	/// </summary>
	public float ScaleX{ get{ return Sprite.scale.x; } set{ Vector3 scale = Sprite.scale; scale.x = value;Sprite.scale = scale; }}
	public float ScaleY{ get{ return Sprite.scale.y; } set{ Vector3 scale = Sprite.scale; scale.y = value;Sprite.scale = scale; }}

	// サイズの取得
	public Vector3 Size{ get{ return Sprite.GetBounds().size; }}

	// CollectionDataの取得
	public tk2dSpriteCollectionData CollectionData{
		get { return Sprite.Collection; }
	}

}

/*
 * Wraps the tk2dSlicedSprite on this object, with cached access to the sprite, its texture name,
 * size, colour channels and borders. It can also swap to an English texture, whose name is the
 * default name followed by Define.TEXTURE_ENGLISH_NAME. Start records the default name and applies
 * the English texture once, and OnEnable checks the language again on later enables.
 */
using UnityEngine;

//================================================
// tk2dSlicedSpriteに対して制御を行う
//================================================
public class tk2dSlicedController : tk2dSpriteController
{

	// クラス内に保持する情報
	protected tk2dSlicedSprite		mThisSliced=null;

	// 開始時実行
	private void Start()
	{
		// デフォルトのテクスチャ名を取得
		mDefTextureName = TextureName;

		// 英語化なら端末言語設定と一致しているかチェック
		if (Define.IsEnglishLanguage() && ENGLISH_CHANGE_FLG)
		{
			// 一致していたらスプライトを切り替え
			TextureName = mDefTextureName + Define.TEXTURE_ENGLISH_NAME;
		}
	}

	// 表示
	private void OnEnable()
	{
		// 英語化用のスプライトに変更
		if( ENGLISH_CHANGE_FLG && mDefTextureName!=null )
		{
			// 英語設定になっていたら
			if (Define.IsEnglishLanguage())
			{
				// デフォルトの名前なのを確認
				if (TextureName != mDefTextureName + Define.TEXTURE_ENGLISH_NAME)
				{
					// mDefTextureName is recorded in Start, so the null check above skips this
					// switch until then. Names are reassigned only when different, because each
					// set looks up the sprite id and calls SetSprite.
					TextureName = mDefTextureName + Define.TEXTURE_ENGLISH_NAME;
				}
			}
			else
			{
				// 英語用スプライトを利用しているかをチェック
				if ( TextureName != mDefTextureName )
				{
					// 切り替え
					TextureName = mDefTextureName;
				}
			}
		}
	}


	//------------------------------------- プロパティ関連
	// テクスチャ名
	public string TextureName
	{
		get
		{
			// The name is read from the sprite once and cached; after that, the cached or last
			// assigned name is returned without reading the sprite again.
			if(mTextureName==null)
			{
				mTextureName = Sliced.GetTextureName();
			}
			return mTextureName;
		}
		set
		{
			mTextureName	 = value;
			// Resolves the name to a sprite id and rebuilds the sprite with SetSprite.
			Sliced.spriteId  = Sliced.GetSpriteIdByName(value);
			Sliced.SetSprite(Sliced.spriteId);
		}
	}

	// サイズ
	public Vector2 Dimensions
	{
		get
		{
			return Sliced.dimensions;
		}
		set
		{
			// CalcManager.mCalcVector2 is a shared scratch vector that every use overwrites, so it
			// holds nothing between calls.
			CalcManager.mCalcVector2	= value;
			Sliced.dimensions			= CalcManager.mCalcVector2;
		}
	}
	
	// サイズのＸ要素
	public float DimensionsX
	{
		get
		{
			return Sliced.dimensions.x;
		}
		set
		{
			// The current y is copied so only x changes: dimensions of (100,40) with X set to 64
			// become (64,40).
			CalcManager.mCalcVector2.x		= value;
			CalcManager.mCalcVector2.y		= Sliced.dimensions.y;
			Sliced.dimensions				= CalcManager.mCalcVector2;
		}
	}
	
	// サイズのＹ要素
	public float DimensionsY
	{
		get
		{
			return Sliced.dimensions.y;
		}
		set
		{
			CalcManager.mCalcVector2.x		= Sliced.dimensions.x;
			CalcManager.mCalcVector2.y		= value;
			Sliced.dimensions				= CalcManager.mCalcVector2;
		}
	}
	
	// tk2dSliced
	public tk2dSlicedSprite Sliced
	{
		get
		{
			if(null==mThisSliced) mThisSliced = GetComponent<tk2dSlicedSprite>();
			return mThisSliced;
		}
	}

	// 赤要素
	public float ColorR
	{
		get
		{
			return Sliced.color.r;
		}
		set
		{
			// The colour is copied, one channel is changed, and the whole Color is written back
			// through the sprite's color property.
			Color col	 = Sliced.color;
			col.r		 = value;
			Sliced.color = col;
		}
	}
	
	// 緑要素
	public float ColorG
	{
		get
		{
			return Sliced.color.g;
		}
		set
		{
			Color col	 = Sliced.color;
			col.g		 = value;
			Sliced.color = col;
		}
	}
	
	// 青要素
	public float ColorB
	{
		get
		{
			return Sliced.color.b;
		}
		set
		{
			Color col	 = Sliced.color;
			col.b		 = value;
			Sliced.color = col;
		}
	}
	
	// 透明度
	public float ColorA
	{
		get
		{
			return Sliced.color.a;
		}
		set
		{
			Color col	 = Sliced.color;
			col.a		 = value;
			Sliced.color = col;
		}
	}
	
	// カラー全体
	public Color SpriteColor
	{
		get
		{
			return Sliced.color;
		}
		set
		{
			Sliced.color = value;
		}
	}

	public float BorderLeft
	{
		get
		{
			return Sliced.borderLeft;
		}
		set
		{
			Sliced.borderLeft = value;
		}
	}

	public float BorderRight
	{
		get
		{
			return Sliced.borderRight;
		}
		set
		{
			Sliced.borderRight = value;
		}
	}
	public float BorderTop
	{
		get
		{
			return Sliced.borderTop;
		}
		set
		{
			Sliced.borderTop = value;
		}
	}
	public float BorderBottom
	{
		get
		{
			return Sliced.borderBottom;
		}
		set
		{
			Sliced.borderBottom = value;
		}
	}
}

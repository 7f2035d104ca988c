/*
 * Tints a stage and its gimmick sprites when the stage starts. In the challenge scene the colour
 * is the block colour picked by Scene_Challenge.GetBackColor(). Outside it, and only for English,
 * the colour is WALL_COLOR. GimmickSpriteCheck decides for each sprite whether it takes that tint,
 * and it also recolours some sprites itself: goal particles, gray pillars and teal retints.
 * Debug_GimmickSpriteCheck repeats the pass with a colour index chosen by the caller, through
 * DebugGimmickCheck, whose rules differ for ids 13, 6, 2 and 33.
 */
using UnityEngine;

public class Challenge_Stage : StateBaseClass
{
    public GameObject[] mPlayerAnchor;

    [SerializeField,Header("デバッグ用カラーチェンジ")]
    private bool[] ColorNumbers = new bool[12];

    /// <summary>
    /// Tint for the root and accepted children outside the challenge scene, used only when the
    /// English language is active.
    /// </summary>
    private Color WALL_COLOR = new Color(0.09f,1f,0.96f,1f);

    /// <summary>
    /// Only the red channel of this colour is compared, within 0.01, to pick sprites for the teal
    /// retint.
    /// </summary>
    private Color AnotherColor = new Color(0.612f,0.612f,0.612f,1f);

    // Use this for initialization
    void Start()
    {
		Debug.Log("SCENE_CHALLENGE <- " + SingletonCustom<SceneManager>.Instance.CheckNowScene( SceneManager.SCENE_TYPE.CHALLENGE ));
		if ( SingletonCustom< SceneManager >.Instance.CheckNowScene( SceneManager.SCENE_TYPE.CHALLENGE ) )
		{
			GetComponent< tk2dSprite >().color = StageEditDataManager.BLOCK_COLOR[ Scene_Challenge.GetBackColor() ];
			GetComponent< tk2dSprite >().SetSprite( "challenge_box_white" );
			// The result includes this object's own Transform, so the root sprite also goes
			// through GimmickSpriteCheck after being tinted above.
			var _transform = GetComponentsInChildren< Transform >();
			foreach ( var _child in _transform )
			{
				var _childSprite = _child.GetComponent< tk2dSprite >();
				// Children without a tk2dSprite give null, which the check rejects, so they are
				// skipped.
				bool _isColor = GimmickSpriteCheck( _childSprite );
				if ( !_isColor )
				{
					continue;
				}
				_childSprite.color = StageEditDataManager.BLOCK_COLOR[ Scene_Challenge.GetBackColor() ];
				
			}
		}
		else if( Define.IsEnglishLanguage() )
		{
			GetComponent< tk2dSprite >().color = WALL_COLOR;
			var _transform = GetComponentsInChildren< Transform >();
			foreach ( var _child in _transform )
			{
				var _childSprite = _child.GetComponent< tk2dSprite >();
				bool _isColor = GimmickSpriteCheck( _childSprite );
				if ( !_isColor )
				{
					continue;
				}
				_childSprite.color = WALL_COLOR;
				
			}
		}
    }


    /// <summary>
    /// ギミックの色を決定( 動かない壁:白, 在るのが分かるように黒, クリアゴール:プレイ中白, ゲーム終了時黒 )
    /// </summary>
    /// <param name="_sprite"></param>
	private bool GimmickSpriteCheck( tk2dSprite _sprite )
	{
		if ( _sprite == null )
		{
			return false;
		}
		// A goal object in the challenge scene has its particle start colour set to the effect
		// colour at the same index as the block colour.
		if ( _sprite.gameObject.tag == "GoalCheck" && SingletonCustom< SceneManager >.Instance.CheckNowScene( SceneManager.SCENE_TYPE.CHALLENGE ) )
		{
			GoalEffectScript _script = _sprite.GetComponentInChildren< GoalEffectScript >();
			ParticleSystem _particle = _script.GetComponentInChildren< ParticleSystem >();
			if ( _particle != null )
			{
				_particle.startColor = StageEditDataManager.EFFECT_COLOR[ Scene_Challenge.GetBackColor() ];
			}
		}
		// A white sprite with id 2 takes the tint. A "Pillar" is instead set to a fixed gray
		// (180/255 ≈ 0.71 per channel) and returns false, so the caller leaves that gray in place.
		if ( _sprite.spriteId == 2 && _sprite.color == Color.white )
		{
			if ( SingletonCustom< SceneManager >.Instance.CheckNowScene( SceneManager.SCENE_TYPE.CHALLENGE ) )
			{
				_sprite.SetSprite( "challenge_box_white" );
			}
			if ( _sprite.name == "Pillar" )
			{
				_sprite.color = new Color32( 180, 180, 180, 255 );
				return false;
			}
			else
			{
				return true;
			}
		}
		// In the challenge scene these ids return before the retint below. Id 4 without a
		// Rigidbody2D, 8, 22 and 33 take the tint, and 6 is excluded.
		if ( SingletonCustom<SceneManager>.Instance.CheckNowScene( SceneManager.SCENE_TYPE.CHALLENGE ) )
		{
			Debug.Log( "ID" + _sprite.spriteId );
			if ( _sprite.spriteId == 4 && _sprite.GetComponent< Rigidbody2D >() == null )
			{
				return true;
			}
			if ( _sprite.spriteId == 6 )
			{
				return false;
			}
			if ( _sprite.spriteId == 8 )
			{
				return true;
			}
			if ( _sprite.spriteId == 22 )
			{
				return true;
			}//ジャンプ台
			if ( _sprite.spriteId == 33 )
			{
				return true;
			}
			
		}
		// In the challenge scene only id 4 with a Rigidbody2D reaches here. Outside it, ids 4, 6,
		// 8 and 22 all do.
		if ( _sprite.spriteId == 4 )
		{
			// A red of 0.62 differs by 0.008 and is retinted, while 0.63 is not. Returning false
			// afterwards keeps the teal from being overwritten by the caller.
			if ( Mathf.Abs( _sprite.color.r - AnotherColor.r ) < 0.01f )
			{
				_sprite.color = new Color( 0.0784f, 0.6274f, 0.5882f, 1f );
			}
		}
		if ( _sprite.spriteId == 6 )
		{
			if ( Mathf.Abs( _sprite.color.r - AnotherColor.r ) < 0.01f )
			{
				_sprite.color = new Color( 0.0784f, 0.6274f, 0.5882f, 1f );
			}
		}
		if ( _sprite.spriteId == 22 )
		{
			if ( Mathf.Abs( _sprite.color.r - AnotherColor.r ) < 0.01f )
			{
				_sprite.color = new Color( 0.0784f, 0.6274f, 0.5882f, 1f );
			}
		}
		if ( _sprite.spriteId == 8 )
		{
			if ( Mathf.Abs( _sprite.color.r - AnotherColor.r ) < 0.01f )
			{
				_sprite.color = new Color( 0.0784f, 0.6274f, 0.5882f, 1f );
			}
		}
		return false;

	}
    

	/// <summary>
	/// Recolours the root and accepted children with block colour _colorNo, which must be a valid
	/// index into BLOCK_COLOR.
	/// </summary>
	public void Debug_GimmickSpriteCheck( int _colorNo )
	{
		GetComponent< tk2dSprite >().color = StageEditDataManager.BLOCK_COLOR[ _colorNo ];
		var _transform = GetComponentsInChildren< Transform >();
		foreach ( var _child in _transform )
		{
			var _childSprite = _child.GetComponent< tk2dSprite >();
			bool _isColor = DebugGimmickCheck( _childSprite , _colorNo );
			if ( !_isColor )
			{
				continue;
			}
			_childSprite.color = StageEditDataManager.BLOCK_COLOR[ _colorNo ];
		}
	}
	/// <summary>
	/// Works like GimmickSpriteCheck but has no sprite swap and no id 33 case, and here id 6 takes
	/// the colour.
	/// </summary>
	private bool DebugGimmickCheck( tk2dSprite _sprite , int _colorNo )
	{
		if ( _sprite == null )
		{
			return false;
		}
		if ( _sprite.gameObject.tag == "GoalCheck" && SingletonCustom<SceneManager>.Instance.CheckNowScene( SceneManager.SCENE_TYPE.CHALLENGE ))
		{
			GoalEffectScript _script = _sprite.GetComponentInChildren< GoalEffectScript >();
			ParticleSystem _particle = _script.GetComponentInChildren< ParticleSystem >();
			if ( _particle != null )
			{
				_particle.startColor = StageEditDataManager.EFFECT_COLOR[ _colorNo ];
			}
		}
		// Only id-13 sprites already showing the chosen block colour qualify here.
		if ( _sprite.spriteId == 13 && _sprite.color == StageEditDataManager.BLOCK_COLOR[ _colorNo ] )
		{
			if ( _sprite.name == "Pillar" )
			{
				_sprite.color = new Color32( 180, 180, 180, 255 );
				return false;
			}
			else
			{
				return true;
			}
		}
		if ( SingletonCustom< SceneManager >.Instance.CheckNowScene( SceneManager.SCENE_TYPE.CHALLENGE ) )
		{
			if ( _sprite.spriteId == 4 && _sprite.GetComponent< Rigidbody2D >() == null )
			{
				return true;
			}
			if ( _sprite.spriteId == 6 )
			{
				return true;
			}
			if ( _sprite.spriteId == 8 )
			{
				return true;
			}
			if ( _sprite.spriteId == 22 )
			{
				return true;
			}//ジャンプ台
		}
		if ( _sprite.spriteId == 4 )
		{
			if ( Mathf.Abs( _sprite.color.r - AnotherColor.r ) < 0.01f )
			{
				_sprite.color = new Color( 0.0784f, 0.6274f, 0.5882f, 1f );
			}
		}
		if ( _sprite.spriteId == 6 )
		{
			if ( Mathf.Abs( _sprite.color.r - AnotherColor.r ) < 0.01f )
			{
				_sprite.color = new Color( 0.0784f, 0.6274f, 0.5882f, 1f );
			}
		}
		if ( _sprite.spriteId == 22 )
		{
			if ( Mathf.Abs( _sprite.color.r - AnotherColor.r ) < 0.01f )
			{
				_sprite.color = new Color( 0.0784f, 0.6274f, 0.5882f, 1f );
			}
		}
		if ( _sprite.spriteId == 8 )
		{
			if ( Mathf.Abs( _sprite.color.r - AnotherColor.r ) < 0.01f )
			{
				_sprite.color = new Color( 0.0784f, 0.6274f, 0.5882f, 1f );
			}
		}
		return false;
	}

}

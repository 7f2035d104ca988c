/*
 * Drives one stage button on the challenge select screen: on start or re-enable it drops in from
 * 150 units below its rest position and fades in, staggered by its index, and it forwards clicks
 * to the owning scene when unlocked. The index is parsed from the GameObject name with the Button
 * prefix removed, so the name must be Button followed by an integer. SetSendTarget must be called
 * before a click arrives.
 */
using UnityEngine;

public class ChallengeSelect_Button : MonoBehaviour
{
	private Scene_ChallengeSelect		mTarget;

	private string						NAME_BASE = "Button";

	[SerializeField,Label("クリアマーク")]
	private tk2dSpriteController		mClearMark;
	//セレクトマーク
	[SerializeField,Label("セレクトマーク")]
	private tk2dSpriteController		m_SelectedMark;		

	//ボタン
	[SerializeField,Label("ボタン")]
	private tk2dButtonController		mButton;	
	//番号数字
	[SerializeField , Label("数字")]
	private NumberSpriteManager			mNum;
	private bool						m_SetUnLock = false;

	//演出時間
	[Header("演出時間")]
	[SerializeField]
	private float	DIRECTION_TIME = 0.2f;
	private float	mDirectionTime;
	private float	mIntervalTime;
	private Vector3	mDefLocalPos;	//ローカル座標

	private bool	Init;

	private void Start()
	{
		// Lengthens the fade by 0.025 s per slot within a page of 20: Button23 gives 23 % 20 = 3,
		// so 0.2 becomes 0.275.
		DIRECTION_TIME += 0.025f * ( int.Parse( gameObject.name.Replace( NAME_BASE , string.Empty ) ) % 20 );
		mDefLocalPos = transform.localPosition;

		Init = true;

		DirectionStart( true );
	}

	private void OnEnable()
	{
		// Init keeps OnEnable from starting the entrance before Start has captured mDefLocalPos.
		if( Init )
		{
			DirectionStart( true );
		}
	}
	
	public void DirectionStart( bool _delay = false )
	{
		// Wait before the fade is 0.5 s when _delay is set, plus 0.05 s per slot, e.g. Button23
		// with delay waits 0.5 + 0.15 = 0.65 s.
		mIntervalTime = ( !_delay ? 0 : 0.5f ) + 0.05f * (int.Parse( gameObject.name.Replace( NAME_BASE , string.Empty ) ) % 20);

		// Both the zero-time tween and the direct assignment below put the button 150 units under
		// its rest position before the eased tween brings it back.
		iTween.MoveTo( gameObject , iTween.Hash( iTween.PARAM_LIST.IS_LOCAL , true , iTween.PARAM_LIST.Y , mDefLocalPos.y - 150 , iTween.PARAM_LIST.TIME , 0 ) );
		transform.localPosition = mDefLocalPos;
		CalcManager.mCalcVector3 = transform.localPosition;
		CalcManager.mCalcVector3.y -= 150;
		transform.localPosition = CalcManager.mCalcVector3;
		iTween.MoveTo( gameObject , iTween.Hash( iTween.PARAM_LIST.IS_LOCAL , true , iTween.PARAM_LIST.Y , mDefLocalPos.y , iTween.PARAM_LIST.TIME , DIRECTION_TIME , iTween.PARAM_LIST.DELAY , mIntervalTime , iTween.PARAM_LIST.EASE_TYPE , iTween.EaseType.easeOutBack ) );

		// All parts stay transparent until Update's fade begins.
		mNum . SetAlpha( 0 );
		mButton . ColorA = 0;
		mClearMark . ColorA = 0;
		m_SelectedMark . ColorA = 0;

		mDirectionTime = 0;
	}

	private void Update()
	{
		mIntervalTime -= Time.deltaTime;

		// Fades only after the interval has run out and until DIRECTION_TIME is reached; the last
		// frame sets alpha to exactly 1 instead of a ratio above 1.
		if( mIntervalTime <= 0 && mDirectionTime < DIRECTION_TIME )
		{
			mDirectionTime += Time.deltaTime;
			if( mDirectionTime >= DIRECTION_TIME )
			{
				mNum . SetAlpha( 1 );
				mButton . ColorA = 1;
				mClearMark . ColorA = 1;
				m_SelectedMark . ColorA = 1;
			}
			else
			{
				mNum . SetAlpha( mDirectionTime / DIRECTION_TIME );
				mButton . ColorA = mDirectionTime / DIRECTION_TIME;
				mClearMark . ColorA = mDirectionTime / DIRECTION_TIME;
				m_SelectedMark . ColorA = mDirectionTime / DIRECTION_TIME;
			}
		}
	}
	public void ShowClearMark( bool _flg )
	{
		mClearMark . gameObject . SetActive( _flg );
	}

	public void ShowSelectedMark( bool _flg ) 
	{
		m_SelectedMark . gameObject . SetActive( _flg );
	}

	/// <summary>
	/// Locking only tints the button gray; unlocking whitens both button and number, and the flag
	/// gates ClickButton.
	/// </summary>
	public void	SetUnLock( bool flg )
	{
		m_SetUnLock = flg;
		if( !flg )
		{
			mButton . SpriteColor = Color . gray;
		}
		else
		{
			Color col = Color . white;
			mButton . SpriteColor = col;
			mNum . SetColor( col );
		}
	}

	public void SetSendTarget( Scene_ChallengeSelect _target )
	{
		mTarget = _target;
	}

	public void ClickButton()
	{
		if( !m_SetUnLock ) { return; }
		mTarget . ClickButton( int.Parse( gameObject.name.Replace( NAME_BASE , string.Empty ) ) );
	}
}

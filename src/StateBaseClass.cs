/*
 * Gives derived MonoBehaviours a two-delegate state machine. SetState stores an optional init and
 * an update method and resets mStateTime. Update runs the init once, then calls update every frame
 * while time advances. The pause level is static and shared, and it is only stored and compared
 * here.
 */
using UnityEngine;

// ステート管理の基底クラス
public class StateBaseClass : MonoBehaviour
{
	// 一時停止のレベル
	public enum PAUSE_LEVEL
	{
		NONE,
		GAME,		// ゲーム部分を止める
		ALL,		// 全て止める
	}
	private static PAUSE_LEVEL mPauseLevel = PAUSE_LEVEL.NONE;

	public delegate void StateMethod();

	private StateMethod mStateInit;		// ステート開始時に一度だけ呼ぶ
	private StateMethod mStateUpdate;	// 毎フレーム呼ぶ

	protected float mStateTime;			// ステート開始からの経過時間
	protected float mIntervalTime;

	protected float DELTA_TIME
	{
		get { return Time.deltaTime; }
	}

	/// <summary>
	/// 一時停止のレベルを設定
	/// </summary>
	public static void SetPauseFlg( PAUSE_LEVEL _level )
	{
		mPauseLevel = _level;
	}

	/// <summary>
	/// 指定レベル以上で一時停止中か
	/// </summary>
	public static bool CheckPauseFlg( PAUSE_LEVEL _level )
	{
		// Levels are ordered, so a set level of ALL also reports GAME as paused.
		return mPauseLevel >= _level;
	}

	/// <summary>
	/// ステートを設定（_flgは呼び出し側の区別用、時間は常に0から）
	/// </summary>
	protected void SetState( StateMethod _update, bool _flg = false )
	{
		SetState( null, _update, _flg );
	}

	protected void SetState( StateMethod _init, StateMethod _update, bool _flg )
	{
		mStateInit = _init;
		mStateUpdate = _update;
		mStateTime = 0.0f;
	}

	public virtual void Init()
	{
	}

	public virtual void Resume()
	{
	}

	private void Start()
	{
		Init();
	}

	private void OnEnable()
	{
		Resume();
	}

	protected void Update()
	{
		if( mStateInit != null ){
			// Cleared before the call, so an init that calls SetState is neither lost nor run
			// twice.
			StateMethod _init = mStateInit;
			mStateInit = null;
			_init();
			// 開始処理で別のステートになった
			if( mStateInit != null ){
				return;
			}
		}
		if( mStateUpdate != null ){
			mStateTime += DELTA_TIME;
			mStateUpdate();
		}
	}
}

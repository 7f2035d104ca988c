/*
 * Rotates the stage body in response to two on-screen buttons: index 0 adds positive torque, index
 * 1 negative. Each frame it zeroes the stage's linear velocity so it can only turn. It damps spin
 * by 0.9 while no button is held and clamps angular velocity to ±300. The first press sets
 * stageBeginFlg, which ball stoppers poll to release their balls; until then the stage is held at
 * zero rotation.
 */
using UnityEngine;

public class Challenge_BoxManager : MonoBehaviour
{

	[SerializeField][Header("コントローラーボタン")]
	private Challenge_ControlButton[]			mControlButton;

	[SerializeField][Header( "ステージオブジェクト" )]
	private Rigidbody2D							mStage;

	[SerializeField][Header( "ステージ回転速度" )]
	private float   							mStageTurnSpeed;

	private bool								mFirstTouchFlg;
	/// <summary>
	/// Nothing here ever sets it back to false, so once the stage begins it stays begun for this
	/// component's lifetime.
	/// </summary>
	private bool			 					m_StageBeginFlg;

	public bool stageBeginFlg { get { return m_StageBeginFlg; } }

	// Use this for initialization
	void Start ()
	{
		for( int ii=0; ii<mControlButton.Length; ii++ ) {
			mControlButton[ii].gameObject.SetActive( true );
		}
        
		// Until the first press, Update zeroes angular velocity every frame, so the stage cannot
		// drift before the player acts.
		mFirstTouchFlg = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// mStageが設定されていなかったら…
		if( mStage == null ) {
			// SetStage may supply the body later; until then Update does nothing.
			return;
		}

		// 移動させない
		CalcManager.mCalcVector2.x = CalcManager.mCalcVector2.y = 0.0f; 
		// CalcManager.mCalcVector2 is a shared static scratch vector, reset to zero just before
		// use.
		mStage.rigidbody2D.velocity = CalcManager.mCalcVector2;

		// ゲームクリアだったら
		if ( SingletonCustom<Challenge_StageManager>.Instance.IsGameClear() == true ) {
			// 回転速度を止める
			mStage.rigidbody2D.angularVelocity *= 0.0f;
			// After a clear, spin is stopped and button input is ignored.
			return;
		}

		// 最初タッチでなかったら…
		if ( mFirstTouchFlg == false ) {
			// 回転速度を止める
			mStage.rigidbody2D.angularVelocity *= 0.0f;
		}

		// Any edit mode other than NONE uses factor 90 instead of 55. For example, speed 2 and
		// deltaTime 0.016 give torque 2.88 versus 1.76.
		if ( StageEditDataManager.GetEditModeType () != StageEditDataManager.EDHIT_MODE.NONE ) {
			// 左側ボタン
			if( mControlButton[ 0 ].IsTouchButton() == true ) {
				mStage.rigidbody2D.AddTorque( mStageTurnSpeed * Time.deltaTime * 90.0f );
				m_StageBeginFlg = true;

				mFirstTouchFlg = true;
			}
			// 右側ボタン
			else if( mControlButton[ 1 ].IsTouchButton() == true ) {
				mStage.rigidbody2D.AddTorque( -mStageTurnSpeed * Time.deltaTime * 90.0f );
				m_StageBeginFlg = true;
				
				mFirstTouchFlg = true;
			}
			// どのボタンもタッチしていないかったら
			else {
				// Exponential decay with no buttons held: 100 becomes 90, then 81, per frame.
				mStage.rigidbody2D.angularVelocity *= 0.9f;
			}
		}
		else {
			// 左側ボタン
			if( mControlButton[ 0 ].IsTouchButton() == true ) {
				mStage.rigidbody2D.AddTorque( mStageTurnSpeed * Time.deltaTime * 55.0f );
				m_StageBeginFlg = true;
				
				mFirstTouchFlg = true;
			}
			// 右側ボタン
			else if( mControlButton[ 1 ].IsTouchButton() == true ) {
				mStage.rigidbody2D.AddTorque( -mStageTurnSpeed * Time.deltaTime * 55.0f );
				m_StageBeginFlg = true;
				
				mFirstTouchFlg = true;
			}
			// どのボタンもタッチしていないかったら
			else {
				mStage.rigidbody2D.angularVelocity *= 0.9f;
			}
		}

		// 回転速度を補正
		mStage.rigidbody2D.angularVelocity = Mathf.Clamp( mStage.rigidbody2D.angularVelocity, -300, 300 );

		// 挑戦者ゲームが始まっていなかったら
		if ( m_StageBeginFlg == false ) {
			// Keeps the stage level until the first press.
			mStage.transform.SetEulerAngles( 0.0f, 0.0f, 0.0f );
		}
	}

	// ボタンに登録するときの関数
	public void SetStage( Rigidbody2D target )
	{
		// Passing null makes Update return early.
		mStage = target;
	}
}

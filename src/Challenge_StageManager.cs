/*
 * Builds the selected challenge stage, places the ball at the stage's first anchor, gives the
 * stage's Rigidbody2D to the box manager and releases the ball. It holds the clear, failed and
 * once-failed flags, where a set clear flag blocks any change to the other two. A debug button
 * recolours the background and the stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class Challenge_StageManager : SingletonCustom< Challenge_StageManager >
{
	///ステージの設置
	private Challenge_Stage mStagePref;

	[SerializeField]private Challenge_BoxManager m_BoxManager;

	private Challenge_Stage mStage;

	//選択している番号
	private int mSelectNo;

	//ゲームクリアフラグ
	private bool mGameClearFlg = false;

	//ゲーム失敗フラグ
	private bool mGameFailedFlg = false;

	//ゲームミスフラグ
	private bool mGameOnceFailedFlg = false;

	//ボール出し
	[SerializeField, Header("ボール")]
	private Rigidbody2D mBall;

    //ステージのパターンの取得
    [SerializeField]
    private List< Challenge_Stage > mChallengeStage = new List< Challenge_Stage >();

    [SerializeField, Header("デバッグ用：カラーフィールド")]
    private GameObject DebugColorField;

    [SerializeField, Header("デバッグ用：背景")]
    private tk2dSprite DebugBackGround;

    private void Awake()
    {
        // The debug colour field is shown only when the debug flag is on at Awake.
        if ( DebugManager. Instance.DEBUG )
        {
            DebugColorField.SetActive( true );
        }
        else
        {
            DebugColorField.SetActive( false );
        }
    }
    
    /// <summary>
    /// チャレンジのステージを作成
    /// </summary>
    public void CreateStage( int _allCreate = -1 )
    {
		mSelectNo = Scene_Challenge.GetSelectChallengeNo();
		//ページ数
		int _group = mSelectNo / Define.STAGE_NUM;

		//ステージの詳細番号
		int _detailNo = mSelectNo % Define.STAGE_NUM;
        
		// A value of zero or more lays out every stage of the group in a grid of five per row,
		// then pauses everything.
		if ( _allCreate >= 0 )
		{
			for ( int i = 0; i < Define.STAGE_NUM; i++ )
			{
				// The spacing is one camera width: for i = 7, x = 2w + w = 3w and y = -w.
				CalcManager.mCalcVector3.x = i % 5 * SingletonCustom< GlobalCameraManager >.Instance.GetWidth() + SingletonCustom< GlobalCameraManager >.Instance.GetWidth();
				CalcManager.mCalcVector3.y = ( i / 5 * - SingletonCustom< GlobalCameraManager >.Instance.GetWidth() );
				// The grid asks for detail numbers 1 to STAGE_NUM, while the single-stage path
				// passes _detailNo as it is.
				mStagePref = SingletonCustom< ChallengeStageData >.Instance.GetStagePrefab( _group , i+1 );

				// mStage is overwritten on each pass, so the ball and box manager below use the
				// last stage made.
				mStage = ( Challenge_Stage ) Instantiate( mStagePref , transform.position + CalcManager.mCalcVector3 , mStagePref.transform.rotation );
			}
			StateBaseClass.SetPauseFlg( StateBaseClass.PAUSE_LEVEL.ALL );
		}
		else
		{
			mStagePref = SingletonCustom<ChallengeStageData>.Instance.GetStagePrefab( _group , _detailNo );
			mStage = ( Challenge_Stage ) Instantiate( mStagePref , transform.position , mStagePref.transform.rotation );
		}
		
		// The stage needs at least one player anchor, because index 0 gives the ball's position
		// and scale.
		GameObject[] _startPoint = mStage.mPlayerAnchor;
		mBall.transform.position = _startPoint[ 0 ].transform.position;
		// The z value is set after the position is copied, so the anchor's z does not carry over.
		mBall.transform.SetLocalPositionZ( -120f );
		mBall.transform.localScale = _startPoint[ 0 ].transform.localScale;
		mStage.transform.parent = transform;

		m_BoxManager.SetStage( mStage.rigidbody2D );
        StartBall();
    }

	
	
	/// <summary>
	/// ゲーム終了フラグ設定
	/// </summary>
	public bool IsGameClear()
	{
		return mGameClearFlg;
	}

	public bool IsGameFailed()
	{
		return mGameFailedFlg;
	}

	public bool IsGameOnceFaile()
	{
		return mGameOnceFailedFlg;
	}

	public void SetGameClear( bool _flg )
	{
		mGameClearFlg = _flg;
	}

	public void SetGameFailed( bool _flg )
	{
		// Once the game is cleared, failure calls have no effect, including calls that pass false.
		if ( mGameClearFlg )
		{
			return;
		}
		mGameFailedFlg = _flg;
	}

	public void SetGameOnceFailed( bool _flg )
	{
		if ( mGameClearFlg )
		{
			return;
		}
		mGameOnceFailedFlg = _flg;
	}

	/// <summary>
	/// ゲーム終了フラグを取る
	/// </summary>
	/// <returns></returns>
	public bool IsGameEnd()
	{
		if ( IsGameClear() || IsGameFailed() || IsGameOnceFaile() )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// ボールを生成
	/// </summary>
	public void StartBall()
	{
		mBall.gameObject.SetActive(true);
		// Turning off kinematic hands the ball to physics, so it starts to move.
		mBall.rigidbody2D.isKinematic = false;
    }


    /// <summary>
    /// デバッグ用カラー機能
    /// </summary>
    /// <param name="_no"></param>
    public void ClickDebugColorButton( string _no )
    {
        // The same parsed index picks the background colour and the block colour, and a string
        // that is not an integer throws.
        DebugBackGround.color = StageEditDataManager.BACK_COLOR[ int.Parse( _no ) ];
		mStage.Debug_GimmickSpriteCheck( int.Parse( _no ) );
    }
}

/*
 * Builds the editor's object palette and tracks the selected button. Start pairs stage prefab i
 * with button i, so the prefab list needs at least as many entries as there are buttons. Each copy
 * is recoloured, resized and parented to its button, 10 units further along z. In Update, touching
 * a button selects it and tells the stage. Dragging off the selected button while still touching
 * asks the stage to slide to placement.
 */
using UnityEngine;

public class StageEdit_ObjManager : MonoBehaviour {

	//--- 外部参照パラメータ ---
	//ステージ
	[Header("ステージ")]
	[SerializeField]
	private StageEdit_Stage		mStage;

	//オブジェクトボタン
	[Header("オブジェクトボタン")]
	[SerializeField]
	private StageEdit_ObjButton[]	mObjButton = null;

	//選択フレーム
	[Header("選択フレーム")]
	[SerializeField]
	private GameObject	mSelectFrame = null;

	//--- プライベート変数 ---
	//選択番号
	private int				mSelectNo;

	//タッチフラグ
	private bool			mTouchFlg;

	//生成用オブジェ
	private StageEdit_Obj	mObjTemp;

	private int[]			mRotNo;
	private int[]			mScaleNo;

	/// <summary>
	/// 開始
	/// </summary>
	void Start () {
		//選択フレームを最初のボタンに合わせる
		ButtonSelect( 0, true );

		//オブジェ生成
		for( int i = 0 ; i < mObjButton.Length; ++i ){
			//オブジェ生成
			mObjTemp = Instantiate(
				mStage.GetStageObjPref()[i],
				mObjButton[i].transform.position + new Vector3( 0, 0, 10 ),
				Quaternion.identity
			);

			// The colour index follows the language setting: 3 for English, otherwise 0.
			if( Define.IsEnglishLanguage() )
			{
				mObjTemp.ColorUpdate( 3, true );
			}
			else
			{
				//真っ白
				mObjTemp.ColorUpdate( 0, true );
			}

			//枠非表示状態に変更
			mObjTemp.ShowOverlapFrame( false );

			//サイズを正規化
			mObjTemp.NormalizeSize();

			//親子設定
			mObjTemp.transform.parent = mObjButton[i].transform;
		}

		// These have one slot per button index and start at zero. GetRotNo fails until Start has
		// run.
		mRotNo	= new int[mObjButton.Length];
		mScaleNo= new int[mObjButton.Length];

		mStage.SetObjManager( this );
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update () {
		// This runs every frame, so in delete mode it hides the frame again right after
		// ButtonSelect shows it.
		mSelectFrame.SetActive( !mStage.IsDeleteMode() );

		//タッチ確認
		if( SingletonCustom<TouchManager>.Instance.CheckTouchDown( 0 ) ){
			//各オブジェ検索
			for( int i = 0 ; i < mObjButton.Length; ++i ){
				//選択したオブジェクトを調べる
				if( SingletonCustom<TouchManager>.Instance.CheckHitObject( mObjButton[i].gameObject, 0 ) ){
					//ボタン選択処理
					ButtonSelect( i );

					//タッチフラグ(スライド処理を判定するため)
					mTouchFlg = true;
				}
			}
		}

		//タッチフラグON かつ スライド状態 かつ 選択ボタンに触れていない
		if(
			mTouchFlg &&
			SingletonCustom<TouchManager>.Instance.CheckTouchMove( 0 ) &&
			!SingletonCustom<TouchManager>.Instance.CheckHitObject( mObjButton[mSelectNo].gameObject, 0 )
		){
			//オブジェクト設置画面に移動(スライド)
			mStage.ObjSlide();

			//タッチフラグをOFFにしておく(別の処理にはいる可能性があるため)
			mTouchFlg = false;
		}

		// Clearing on release keeps a later drag from sliding unless a button was touched first.
		if( SingletonCustom<TouchManager>.Instance.CheckTouchUp( 0 ) ){
			//リリースされたらタッチフラグを解除
			mTouchFlg = false;
		}
	}

	/// <summary>
	/// ボタンを選択状態にする
	/// </summary>
	private void ButtonSelect( int _no, bool _init = false ){
		//フレームを無効化していたら有効に変更
		mSelectFrame.SetActive( true );

		//オブジェクトボタンの位置に移動
		CalcManager.mCalcVector3 = mObjButton[_no].transform.position;

		//Z座標はフレームのを利用
		CalcManager.mCalcVector3.z = mSelectFrame.transform.position.z;

		//座標適用
		mSelectFrame.transform.position = CalcManager.mCalcVector3;

		//選択番号を保存
		mSelectNo = _no;

		//ステージクラスに選択ボタン番号を送信
		mStage.ButtonSelect( mSelectNo );

		//初期化で呼ばれるものじゃない場合SEを鳴らす
		if ( !_init )
		{
			// The sound plays only for touches, since Start selects button 0 with _init true.
			SingletonCustom<AudioManager>.Instance.SePlay(
				AudioManager.SE_INDEX.BUTTON_COMMON,
				false,
				0.0f,
				1.0f,
				1.0f
			);
		}
	}

	public void SetRotNo( int _no, int _rotNo ){
	}

	public int GetRotNo( int _no ){
		return mRotNo[_no];
	}
}

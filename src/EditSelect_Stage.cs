/*
 * Drives one slot on the edit-stage selection page: it shows a stage's name, play and clear
 * counts, clear rate and heart count, rebuilds a shrunken preview of the saved layout, and handles
 * unlocking the slot with points. The page sets the stage number, send target and prefab list,
 * then calls SetData before CreateEditStage, because SetData fixes the unlock flag that
 * CreateEditStage reads for the create text. After SetData, Update copies typed names into the
 * label and the name backup, and clears the shown upload stats on any rename. A click opens unlock
 * or ad dialogs that name methods on this object, or forwards the stage number to the send target.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class EditSelect_Stage : MonoBehaviour {



	[Header( "ステージ名" )]
	[SerializeField]
	private TextMesh		mStageName;
	[Header( "ステージ名(インプット)" )]
	[SerializeField]
	private Text			mStageNameInput;
	[Header( "ステージ名(インプット)" )]
	[SerializeField]
	private InputField		mInputField;

	[Header( "プレイ回数" )]
	[SerializeField]
	private TextMesh		mPlayNum;
	[Header( "クリア回数" )]
	[SerializeField]
	private TextMesh		mClearNum;
	[Header( "クリア率" )]
	[SerializeField]
	private TextMesh		mClearRate;
	[Header( "ハート数" )]
	[SerializeField]
	private TextMesh		mRecommend;
	[Header( "星" )]
	[SerializeField]
	private GameObject		mStar;

	[Header( "ステージ生成アンカー" )]
	[SerializeField]
	private EditObj_Stage	mCreateAnchor;

	[Header( "背景" )]
	[SerializeField]
	private tk2dSpriteController	mBackGroud;

	[Header( "作成文字" )]
	[SerializeField]
	private GameObject		mCreateText;

	[Header( "開放エフェクト" )]
	[SerializeField]
	private ParticleSystem	mUnlockEffect;
	[Header( "開放アンカー" )]
	[SerializeField]
	private EditSelect_Lock	mUnlockAnchor;

	[Header( "文字" )]
	[SerializeField]
	private TextMesh[]		mText;


	/// <summary>
	/// Display caps: counts at or above MAX_NUM show as 999999, and hearts at or above
	/// MAX_NUM_HEART show as 9999.
	/// </summary>
	private int		MAX_NUM				= 999999;
	private int		MAX_NUM_HEART		= 9999;
	private float	STAGE_SCALING		= 0.528f;
	

	private StageEdit_ObjList						mStageObjPref;
	private StageEdit_Obj							mStageObjTemp;
	/// <summary>
	/// Static, so every slot instance shares this one variable; CreateEditStage overwrites it and
	/// reads it within the same call.
	/// </summary>
	private static StageEditDataManager.EditStageData	mEditStageData;

	/// <summary>
	/// Stays false until SetData runs, so Update cannot mistake the empty label for a rename before
	/// the stored name is filled in.
	/// </summary>
	private bool				mInitFlg;
	/// <summary>
	/// Chooses in ClickFrame between the unlock dialogs and playing, and gates the create text.
	/// </summary>
	private bool				mEditStageUnlockFlg;
	private int					mStageNo;

	/// <summary>
	/// Receives a ClickFrame message carrying mStageNo when an unlocked slot is clicked.
	/// </summary>
	private GameObject			mSendTarget;



	public void SetStageObjPref( StageEdit_ObjList _list ) {
		mStageObjPref	= _list;
	}


	// Update is called once per frame
	void Update () {

		if( mInitFlg ) {
			// 名前変更あり
			if( mStageName.text != mStageNameInput.text ) {
				// A label that differs from the input counts as a rename: the name is saved and
				// the stage is marked as no longer matching its upload.
				StageEditDataManager.SetEditStageNameBackUp( mStageNo, mStageNameInput.text );
				StageEditDataManager.SetSameUploadStage( mStageNo, false );
				mInputField.caretPosition	= 0;

				DontUpload();
			}

			// Copying after the check means the next frame sees equal texts, so each edit saves
			// only once.
			mStageName.text	= mStageNameInput.text;


			// Rechecked every frame, so the lock overlay is told the unlock can't be paid whenever
			// points drop below the requirement.
			if( GameSaveData.GetGamePoint() < StageEditDataManager.STAGE_UNLOCK_NEED_POINT ) {
				mUnlockAnchor.DontUnlock();
			}
		}
	}


	/// <summary>
	/// ステージ生成
	/// </summary>
	public void CreateEditStage( string _stageData ) {

		// An empty string skips everything, leaving the preview, create text, background and scale
		// as they were.
		if( _stageData != string.Empty ) {
			mEditStageData	= StageEditDataManager.ConvertEditStageData( _stageData );

			// A null object list means a saved stage with no objects.
			if( mEditStageData.objData != null ) {
				for( int i = 0; i < mEditStageData.objData.Length; ++i ) {
					ObjCreate( mEditStageData.objData[i].h, mEditStageData.objData[i].v, mEditStageData.objData[i].objNo, mEditStageData.objData[i].scaling, mEditStageData.objData[i].rot, mEditStageData.backColor, mEditStageData.stageVersion );
				}
			}


			// The create prompt shows only for an unlocked slot whose saved layout has no objects.
			mCreateText.SetActive( mEditStageUnlockFlg && mEditStageData.objData == null );


			// 背景
			mBackGroud.SpriteColor	= StageEditDataManager.BACK_COLOR[mEditStageData.backColor];

			// 拡縮（StageEdit_Stageの縮小分相殺）
			mCreateAnchor.transform.SetLocalScaleX( STAGE_SCALING );
			// Objects were placed and parented before this, so scaling the anchor shrinks both
			// their size and their offsets from it by 0.528.
			mCreateAnchor.transform.SetLocalScaleY( STAGE_SCALING );
		}
	}

	/// <summary>
	/// オブジェクト生成
	/// </summary>
	public void ObjCreate( int _h, int _v, int _no, int _scaling, int _rot, int _colorNo, int _stageVersion ) {

		// Object numbers of 20 or more are skipped.
		if( _no < 20 ) {
			// Spawned at a world grid position and then parented, so the later anchor scaling
			// moves and shrinks it with the preview.
			mStageObjTemp	= Instantiate( mStageObjPref.GetEditStageObjList()[_no], GetGridPos( _h, _v ),Quaternion.identity );
			mStageObjTemp.Init( _no, _colorNo, _stageVersion );
			mStageObjTemp.transform.parent	= mCreateAnchor.transform;
			mStageObjTemp.ShowOverlapFrame( false );

			// 回転
			for( int k = 0; k < _rot; ++k ) {
				// Rotation and scaling are stored as step counts, so _rot 3 replays three single
				// rotation steps.
				mStageObjTemp.ObjRotation( 1, false, null, false );
			}
			// 拡縮
			for( int k = 0; k < _scaling; ++k ) {
				mStageObjTemp.ObjExpand( false, true );
			}
		}
	}


	/// <summary>
	/// グリッドの座標取得
	/// </summary>
	private Vector3 GetGridPos( int _h, int _v ) {
		// Uses the shared CalcManager scratch vector; _h 2 and _v 1 give the anchor plus 2 grid
		// widths right and 1 grid height down. Vector3 is a struct, so the returned value is a
		// copy.
		CalcManager.mCalcVector3	= mCreateAnchor.transform.position;
		CalcManager.mCalcVector3.x	+= StageEdit_Stage.GRID_SIZE.x * _h;
		CalcManager.mCalcVector3.y	-= StageEdit_Stage.GRID_SIZE.y * _v;
		return CalcManager.mCalcVector3;
	}


	/// <summary>
	/// ステージ番号指定
	/// </summary>
	public void SetStageNo( int _no ) {
		mStageNo	= _no;
	}
	/// <summary>
	/// 送信先
	/// </summary>
	public void SetSendTarget( GameObject _target ) {
		mSendTarget	= _target;
	}


	/// <summary>
	/// データ設定
	/// </summary>
	public void SetData( string _name, int _playNum, int _clearNum, int _recommend, bool _star ) {

		// アップロードしていない
		if( !_star ) {
			// A stage not marked as matching its upload shows zero stats whatever the server
			// reported.
			_playNum	= 0;
			_clearNum	= 0;
			_recommend	= 0;
		}

		if( _playNum >= MAX_NUM ) {
			mPlayNum.text	= MAX_NUM.ToString() + TextData.GetGameText( TextData.GAME_TEXT_TYPE.COUNT );
		}
		else {
			mPlayNum.text	= _playNum.ToString() + TextData.GetGameText( TextData.GAME_TEXT_TYPE.COUNT );
		}

		if( _clearNum >= MAX_NUM ) {
			mClearNum.text	= MAX_NUM.ToString() + TextData.GetGameText( TextData.GAME_TEXT_TYPE.COUNT );
		}
		else {
			mClearNum.text	= _clearNum.ToString() + TextData.GetGameText( TextData.GAME_TEXT_TYPE.COUNT );
		}

		// The zero check avoids dividing by zero; 3 clears in 8 plays gives 37.50％.
		if( _clearNum == 0 || _playNum == 0 ) {
			mClearRate.text	= "0％";
		}
		else {
			mClearRate.text	= ( ( ( float )_clearNum / _playNum ) * 100.0f ).ToString( "F2" ) + "％";
		}

		if( _recommend >= MAX_NUM_HEART ) {
			mRecommend.text	= MAX_NUM_HEART.ToString();
		}
		else {
			mRecommend.text	= _recommend.ToString();
		}

		// Filling all three with one name before mInitFlg is set keeps Update from treating the
		// first fill as a rename.
		mStageNameInput.text	=
		mStageName.text	=
		mInputField.text	= _name;
		mInputField.caretPosition	= 0;

		mInitFlg	= true;

		mStar.SetActive( _star );


		// アンロック画面表示
		mUnlockAnchor.gameObject.SetActive( !StageEditDataManager.IsUnlockEditStage( mStageNo ) );
		// Read back from the overlay, so it equals IsUnlockEditStage for this stage number.
		mEditStageUnlockFlg	= !mUnlockAnchor.gameObject.activeSelf;


		// 作成文字
		mCreateText.SetActive( !mUnlockAnchor.gameObject.activeSelf );


		// Slots without the star are dimmed by multiplying each text colour by gray.
		if( !mStar.activeSelf ) {
			for( int i = 0; i < mText.Length; ++i ) {
				mText[i].color	*= Color.gray;
			}
		}

		// ロック解除中にポイント消費して失敗した
		if( GameSaveData.GetGamePoint() < StageEditDataManager.STAGE_UNLOCK_NEED_POINT ) {
			mUnlockAnchor.DontUnlock();
		}
	}


	/// <summary>
	/// クリック時
	/// フレームクリック時
	/// </summary>
	public void ClickFrame() {

		// For a locked slot, each dialog passes this object and a method name for its yes button,
		// with null and empty entries for no.
		if( !mEditStageUnlockFlg ) {
			// ポイント不足
			if( GameSaveData.GetGamePoint() < StageEditDataManager.STAGE_UNLOCK_NEED_POINT ) {
				// 動画再生可能
				if( AdManager.Instance.IsCanPlayVideoAd( true ) ) {
					SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.POINT_SHORTAGE ) + Environment.NewLine + TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.CHECK_PLAY_VIDEOAD ), new GameObject[] { gameObject, null }, new string[] { "PlayVideoAd", string.Empty }, new string[] { "yes", "no" }, -1.0f, 0, 650, 500 );
				}
				// 動画再生回数終了
				else {
					SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.POINT_SHORTAGE ), null, string.Empty, -1.0f, 0, !Define.IsEnglishLanguage() ? 600 : 625 );
				}
			}
			// ポイント消費して開放確認
			else {
				SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.CHECK_UNLOCK_FRAME ), new GameObject[] { gameObject, null }, new string[] { "UnlockFrame", string.Empty }, new string[] { "yes", "no" }, -1.0f, 0, -1, -1 );
			}
		}
		// プレイ
		else {
			// SendMessage looks up a method named ClickFrame on the target's components and passes
			// the stage number.
			mSendTarget.SendMessage( "ClickFrame", mStageNo );
		}
    }


	/// <summary>
	/// 動画再生
	/// </summary>
	private void PlayVideoAd() {
		// Once the video completes, VideoAdComplete only opens the reward dialog.
		AdManager.Instance.PlayVideoAd( VideoAdComplete, false );
	}

	/// <summary>
	/// 動画再生完了コールバック
	/// </summary>
	private void VideoAdComplete() {
		SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.GET_100P ) );
	}


	/// <summary>
	/// フレームの開放
	/// </summary>
	private void UnlockFrame() {

		// Points are deducted and the unlock stored before the effect starts; the flag is set at
		// once, so a click during the 0.5 second effect already plays.
		GameSaveData.ReduceGamePoint( StageEditDataManager.STAGE_UNLOCK_NEED_POINT );
		StageEditDataManager.UnlockEditStage( mStageNo, true );

		StartCoroutine( _StageUnlockDirection() );

		mEditStageUnlockFlg	= true;
	}
	private System.Collections.IEnumerator _StageUnlockDirection() {

		// 開放エフェクト再生
		mUnlockEffect.Play();

		// The overlay hides only after half a second, so the effect plays over it first.
		yield return new WaitForSeconds( 0.5f );


		// アンロック画面非表示
		mUnlockAnchor.gameObject.SetActive( false );
		mCreateText.SetActive( !mUnlockAnchor.gameObject.activeSelf );


		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.RELEASE_BALL );
	}


	/// <summary>
	/// 名前取得
	/// </summary>
	public string GetStageName() {
		return mStageName.text;
	}


	/// <summary>
	/// アップロードし直しになったので記録をぶち壊す
	/// </summary>
	private void DontUpload() {
		// Acting only while the star shows means later renames leave the already dimmed texts
		// alone.
		if( mStar.activeSelf ) {
			mPlayNum.text	= "0" + TextData.GetGameText( TextData.GAME_TEXT_TYPE.COUNT );
			mClearNum.text	= "0" + TextData.GetGameText( TextData.GAME_TEXT_TYPE.COUNT );
			mClearRate.text = "0％";
			mRecommend.text	= "0";
			mStar.SetActive( false );

			for( int i = 0; i < mText.Length; ++i ) {
				mText[i].color	*= Color.gray;
			}
		}
	}
}

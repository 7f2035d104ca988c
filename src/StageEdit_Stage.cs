/*
 * Runs the stage edit screen. It loads a stage text into placed StageEdit_Obj instances, lets
 * touches place, drag, rotate, expand, recolour and delete them on a 6 by 8 grid, and writes the
 * result back as text. mObj and mObjData are parallel lists, so every add and every remove changes
 * both, and mSelectNo and mHoldNo are indexes into them. Each rotate or expand is applied to the
 * object first and kept only if IsFit still passes; otherwise it is undone. The static
 * mStageEditFlg marks unsaved edits and survives the trip to test play and back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ステージエディット画面（Scene_StageEdit）
/// 選択中の枠のステージをグリッドで編集する（置く・動かす・回す・伸ばす・消す）
/// ステージはStageEditDataManagerのステージテキストで持つ
/// </summary>
public class StageEdit_Stage : MonoBehaviour {

	//--- グリッド ---
	public static readonly Vector2	GRID_SIZE			= new Vector2( 64, 64 );
	/// <summary>
	/// The grid is 6 columns (h, rightward) by 8 rows (v, downward), counted from mGridAnchor.
	/// </summary>
	public const int				GRID_HORIZONTAL_NUM	= 6;
	public const int				GRID_VERTICAL_NUM	= 8;

	private const int	OBJ_NO_BALL		= 0;	// ボール
	private const int	OBJ_NO_SWITCH	= 1;	// ゴールスイッチ
	/// <summary>
	/// Only test play is refused above this count. Placing more objects is not blocked.
	/// </summary>
	private const int	OBJ_NUM_MAX		= 30;	// 置けるオブジェクトの上限
	/// <summary>
	/// Written at the head of the saved text and passed to each object's Init.
	/// </summary>
	private const int	STAGE_VERSION	= 2;	// ギミック対応版

	//--- 外部参照パラメータ ---
	[Header("生成オブジェクトリスト")]
	[SerializeField] private StageEdit_ObjList		mObjList;

	[Header("グリッド左上のマス")]
	[SerializeField] private Transform				mGridAnchor;

	[Header("選択枠")]
	[SerializeField] private StageEdit_SelectFrame	mSelectFrame;

	[Header("背景")]
	[SerializeField] private tk2dSpriteController	mBackGroud;

	//--- プライベート変数 ---
	// 編集して保存していない（テストプレイから戻っても残す）
	private static bool		mStageEditFlg;

	private StageEdit_ObjManager	mObjManager;
	/// <summary>
	/// Placed objects, in the same order as mObjData. One index names the same object in both
	/// lists.
	/// </summary>
	private List<StageEdit_Obj>		mObj	= new List<StageEdit_Obj>();
	/// <summary>
	/// Top-left cell (h, v), object number, rotation and expansion counts for each object. These
	/// are the values written by GetStageData.
	/// </summary>
	private List<StageEditDataManager.ObjData>	mObjData	= new List<StageEditDataManager.ObjData>();
	private int		mBackColor;
	private int		mButtonNo;			// パレットで選んだオブジェクト番号
	/// <summary>
	/// -1 means nothing is selected. The select frame follows this index.
	/// </summary>
	private int		mSelectNo	= -1;	// 選択中のオブジェクト
	/// <summary>
	/// -1 when no drag is in progress. While it is 0 or more, Update sends touches to the drag
	/// handling.
	/// </summary>
	private int		mHoldNo		= -1;	// ドラッグ中のオブジェクト
	private bool	mHoldNew;			// パレットから出したばかり
	/// <summary>
	/// Cell before the drag. A failed drop returns here, and a successful drop compares against it
	/// to see whether the object really moved.
	/// </summary>
	private int		mHoldH, mHoldV;		// 持ち上げたマス
	/// <summary>
	/// Grab cell minus the top-left cell, so dragging by a lower cell does not make the object
	/// jump.
	/// </summary>
	private int		mOffsetH, mOffsetV;	// 触ったマスと左上のマスの差
	private bool	mDeleteMode;

	public static void SetStageEditFlg( bool _flg ){
		mStageEditFlg = _flg;
	}

	void Start(){
		// テストプレイからはBGMを戻す
		if( SingletonCustom<SceneManager>.Instance.CheckPrevScene( SceneManager.SCENE_TYPE.CHALLENGE ) ){
			SingletonCustom<AudioManager>.Instance.BgmStop();
			SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.MENU, true, 0.0f );
		}
		// テストプレイから戻ったら編集中のステージ、それ以外は枠に保存したステージ
		string data;
		// The working copy is used only when returning from test play with unsaved edits.
		// Otherwise the flag is cleared and the slot's saved stage is loaded.
		if( SingletonCustom<SceneManager>.Instance.CheckPrevScene( SceneManager.SCENE_TYPE.CHALLENGE ) && mStageEditFlg ){
			data = StageEditDataManager.GetEditStageData();
		}
		else {
			mStageEditFlg = false;
			data = StageEditDataManager.GetEditStageDataBackUp( StageEditDataManager.GetEditStageNo() );
		}
		// Empty stored text falls back to the default stage.
		if( data == string.Empty ){
			data = StageEditDataManager.DEF_EDIT_STAGE;
		}

		StageEditDataManager.EditStageData stage = StageEditDataManager.ConvertEditStageData( data );
		mBackColor = stage.backColor;
		mBackGroud.SpriteColor = StageEditDataManager.BACK_COLOR[mBackColor];
		// A stage with no objects leaves objData null, so the loop is skipped.
		if( stage.objData != null ){
			for( int i = 0; i < stage.objData.Length; ++i ){
				CreateObj( stage.objData[i] );
			}
		}
		FrameUpdate();
	}

	void Update(){
		// Input is ignored during a fade, while a dialog is open or while help is shown.
		if( !IsButtonActive() ){
			return;
		}
		if( Input.GetKeyDown( KeyCode.Escape ) ){
			ClickReturn();
			return;
		}

		TouchManager touch = SingletonCustom<TouchManager>.Instance;
		// While dragging, the touch-up frame drops the object and every other frame moves it.
		if( mHoldNo >= 0 ){
			if( touch.CheckTouchUp( 0 ) ){
				ObjRelease();
			}
			else {
				ObjHold();
			}
		}
		else if( touch.CheckTouchDown( 0 ) ){
			// The first object in list order whose collider contains the touch wins. In delete
			// mode it is removed instead of picked up.
			for( int i = 0; i < mObj.Count; ++i ){
				if( touch.CheckHitObject( mObj[i].gameObject, 0 ) ){
					if( mDeleteMode ){
						DeleteObj( i );
					}
					else {
						mSelectNo = i;
						Hold( i, false );
					}
					break;
				}
			}
		}
	}

	//------------------------------------------------------------
	// ObjManager から
	//------------------------------------------------------------

	public StageEdit_Obj[] GetStageObjPref(){
		return mObjList.GetEditStageObjList();
	}

	public void SetObjManager( StageEdit_ObjManager _manager ){
		mObjManager = _manager;
	}

	public bool IsDeleteMode(){
		return mDeleteMode;
	}

	/// <summary>
	/// パレットのボタン選択
	/// </summary>
	public void ButtonSelect( int _no ){
		mButtonNo = _no;
	}

	/// <summary>
	/// パレットから引き出して新しく置く
	/// </summary>
	public void ObjSlide(){
		if( !IsButtonActive() ){
			return;
		}
		// Only one ball is allowed. A second one is refused with a dialog before anything is
		// created.
		if( mButtonNo == OBJ_NO_BALL && CountObj( OBJ_NO_BALL ) > 0 ){
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.BALL_ONLY_ONE ), null, string.Empty );
			return;
		}
		StageEditDataManager.ObjData data = new StageEditDataManager.ObjData();
		// Cell (-1, -1) is off the grid, so IsFit fails until the drag moves the object onto a
		// free area.
		data.h = data.v = -1;
		data.objNo = mButtonNo;
		CreateObj( data );
		mSelectNo = mObj.Count - 1;
		Hold( mSelectNo, true );
	}

	//------------------------------------------------------------
	// ボタン
	//------------------------------------------------------------

	/// <summary>
	/// 選択中のオブジェクトを回す（収まらなければ戻す）
	/// </summary>
	private void ClickRotation(){
		if( !IsButtonActive() || mSelectNo < 0 ){
			return;
		}
		// Turns first, then tests. A turn that leaves the grid or overlaps another object is
		// turned back silently, and the stored rot changes only on success.
		mObj[mSelectNo].ObjRotation( 1, true, null, false );
		if( IsFit( mSelectNo ) ){
			StageEditDataManager.ObjData data = mObjData[mSelectNo];
			data.rot = ( data.rot + 1 ) % 4;
			mObjData[mSelectNo] = data;
			mStageEditFlg = true;
		}
		else {
			mObj[mSelectNo].ObjRotation( 1, false, null, true );
		}
		FrameUpdate();
	}

	/// <summary>
	/// 選択中のオブジェクトを伸ばす（伸ばせなければ元の大きさ）
	/// </summary>
	private void ClickExpand(){
		if( !IsButtonActive() || mSelectNo < 0 ){
			return;
		}
		StageEditDataManager.ObjData data = mObjData[mSelectNo];
		Vector2 size = mObj[mSelectNo].GetSize( true );
		mObj[mSelectNo].ObjExpand( true, true );
		// A step counts only if the size actually grew and still fits. Otherwise the object snaps
		// back to base size with scaling 0, so repeated taps cycle through the sizes.
		if( mObj[mSelectNo].GetSize( true ) != size && IsFit( mSelectNo ) ){
			data.scaling++;
		}
		else {
			mObj[mSelectNo].ObjExpand( false, false );
			data.scaling = 0;
		}
		mObjData[mSelectNo] = data;
		mStageEditFlg = true;
		FrameUpdate();
	}

	/// <summary>
	/// 削除モード切り替え
	/// </summary>
	private void ClickDelete(){
		if( !IsButtonActive() ){
			return;
		}
		// The select frame is hidden while delete mode is on.
		mDeleteMode = !mDeleteMode;
		FrameUpdate();
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// 背景色を次へ
	/// </summary>
	private void ClickColor(){
		if( !IsButtonActive() ){
			return;
		}
		// Cycles through BACK_COLOR and wraps to 0 after the last entry. Every object's block
		// sprites take the same index.
		mBackColor = ( mBackColor + 1 ) % StageEditDataManager.BACK_COLOR.Length;
		mBackGroud.SpriteColor = StageEditDataManager.BACK_COLOR[mBackColor];
		for( int i = 0; i < mObj.Count; ++i ){
			mObj[i].ColorUpdate( mBackColor, false );
		}
		mStageEditFlg = true;
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// テストプレイ（ボールとスイッチが必要、数は上限まで）
	/// </summary>
	private void ClickTestPlay(){
		if( !IsButtonActive() ){
			return;
		}
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
		// A ball and a goal switch are both required.
		if( CountObj( OBJ_NO_BALL ) == 0 || CountObj( OBJ_NO_SWITCH ) == 0 ){
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.BALL_AND_SWITCH ), null, string.Empty );
			return;
		}
		// Uses > so exactly OBJ_NUM_MAX objects is still allowed.
		if( mObj.Count > OBJ_NUM_MAX ){
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.OBJECT_NUM_OVER ), null, string.Empty );
			return;
		}

		int no = StageEditDataManager.GetEditStageNo();
		StageEditDataManager.SetEditModeType( StageEditDataManager.EDHIT_MODE.TEST );
		// Stores the current text as the test stage, with the slot's name and stage id. The
		// unsaved flag stays set, so returning reloads this text.
		StageEditDataManager.SetEditStageData( GetStageData(), StageEditDataManager.GetEditStageNameBackUp( no ), SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList[no].stageId, "0.00", Challenge_Data.DEFAULT_TIME );
		StageEditDataManager.ResetEditStagePlayNum();
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.CHALLENGE );
	}

	/// <summary>
	/// 選択画面へ戻る（変更はアップロード済みなら確認して保存）
	/// </summary>
	private void ClickReturn(){
		if( !IsButtonActive() ){
			return;
		}
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
		// With no edits it leaves without saving. Edits to a stage that matches its upload ask
		// first, and the yes button reaches SaveReturn through SendMessage.
		if( !mStageEditFlg ){
			SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.EDIT_SELECT );
		}
		else if( StageEditDataManager.IsSameUploadStage( StageEditDataManager.GetEditStageNo() ) ){
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.CHECK_STAGE_OVERWRITE ), new GameObject[] { gameObject, null }, new string[] { "SaveReturn", string.Empty }, new string[] { "yes", "no" }, -1, 0, 650 );
		}
		else {
			SaveReturn();
		}
	}

	/// <summary>
	/// Called by name from the overwrite dialog, so renaming it breaks that path.
	/// </summary>
	private void SaveReturn(){
		StageEditDataManager.SetEditStageDataBackUp( StageEditDataManager.GetEditStageNo(), GetStageData() );
		StageEditDataManager.SetSameUploadStage( StageEditDataManager.GetEditStageNo(), false );
		mStageEditFlg = false;
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.EDIT_SELECT );
	}

	//------------------------------------------------------------
	// 内部処理
	//------------------------------------------------------------

	/// <summary>
	/// オブジェクト生成
	/// </summary>
	private void CreateObj( StageEditDataManager.ObjData _data ){
		// objNo indexes the prefab list. Rotation and expansion are replayed one step at a time so
		// the object's own counters match the data.
		StageEdit_Obj obj = Instantiate( GetStageObjPref()[_data.objNo], GetGridPos( _data.h, _data.v ), Quaternion.identity );
		obj.Init( _data.objNo, mBackColor, STAGE_VERSION );
		obj.transform.parent = mGridAnchor;
		obj.ShowOverlapFrame( false );
		for( int i = 0; i < _data.rot; ++i ){
			obj.ObjRotation( 1, false, null, false );
		}
		for( int i = 0; i < _data.scaling; ++i ){
			obj.ObjExpand( false, true );
		}
		mObj.Add( obj );
		mObjData.Add( _data );
	}

	private void DeleteObj( int _no ){
		Destroy( mObj[_no].gameObject );
		mObj.RemoveAt( _no );
		mObjData.RemoveAt( _no );
		// Keeps the selection on the same object. It is cleared if that object was deleted and
		// moved down by one if it came later, e.g. deleting index 1 while 3 is selected leaves 2.
		mSelectNo = mSelectNo == _no ? -1 : mSelectNo > _no ? mSelectNo - 1 : mSelectNo;
		mStageEditFlg = true;
		FrameUpdate();
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// 指で持つ
	/// </summary>
	private void Hold( int _no, bool _new ){
		mHoldNo = _no;
		mHoldNew = _new;
		mHoldH = mObjData[_no].h;
		mHoldV = mObjData[_no].v;
		mOffsetH = mOffsetV = 0;
		int h, v;
		// An existing object keeps its grab point. A new one uses offset 0 and lands with its
		// top-left cell under the finger.
		if( !_new && GetTouchGrid( out h, out v ) ){
			mOffsetH = h - mHoldH;
			mOffsetV = v - mHoldV;
		}
		ObjHold();
	}

	/// <summary>
	/// 指のマスに合わせて動かす
	/// </summary>
	private void ObjHold(){
		int h, v;
		if( GetTouchGrid( out h, out v ) ){
			// The position changes only while the finger is over a cell. The overlap frame shows
			// whenever the current spot does not fit.
			MoveObj( mHoldNo, h - mOffsetH, v - mOffsetV );
		}
		mObj[mHoldNo].ShowOverlapFrame( !IsFit( mHoldNo ) );
		FrameUpdate();
	}

	/// <summary>
	/// 指を離す（収まらなければ元の場所へ、新しいものは消す）
	/// </summary>
	private void ObjRelease(){
		int no = mHoldNo;
		mHoldNo = -1;
		mObj[no].ShowOverlapFrame( false );
		// A drop that fits counts as an edit only if the object is new or has moved. A new object
		// that does not fit is removed, and an existing one returns to its start cell.
		if( IsFit( no ) ){
			if( mHoldNew || mObjData[no].h != mHoldH || mObjData[no].v != mHoldV ){
				mStageEditFlg = true;
			}
		}
		else if( mHoldNew ){
			Destroy( mObj[no].gameObject );
			mObj.RemoveAt( no );
			mObjData.RemoveAt( no );
			mSelectNo = -1;
		}
		else {
			MoveObj( no, mHoldH, mHoldV );
		}
		FrameUpdate();
	}

	private void MoveObj( int _no, int _h, int _v ){
		StageEditDataManager.ObjData data = mObjData[_no];
		data.h = _h;
		data.v = _v;
		mObjData[_no] = data;
		// IsFit reads the data while the screen shows the transform, so both are updated together.
		mObj[_no].transform.position = GetGridPos( _h, _v );
	}

	/// <summary>
	/// グリッド内で他と重ならないか
	/// </summary>
	private bool IsFit( int _no ){
		Vector2 size = mObj[_no].GetSize( false );
		StageEditDataManager.ObjData a = mObjData[_no];
		// The rotated footprint must lie fully inside the grid.
		if( a.h < 0 || a.v < 0 || a.h + size.x > GRID_HORIZONTAL_NUM || a.v + size.y > GRID_VERTICAL_NUM ){
			return false;
		}
		for( int i = 0; i < mObj.Count; ++i ){
			Vector2 other = mObj[i].GetSize( false );
			StageEditDataManager.ObjData b = mObjData[i];
			// Rectangles overlap only if they cross on both axes, and touching edges do not count.
			// For example, an object at h 0 with width 2 and another at h 2 are apart, because 2 <
			// 2 is false.
			if( i != _no && a.h < b.h + other.x && b.h < a.h + size.x && a.v < b.v + other.y && b.v < a.v + size.y ){
				return false;
			}
		}
		return true;
	}

	private int CountObj( int _objNo ){
		int num = 0;
		for( int i = 0; i < mObjData.Count; ++i ){
			if( mObjData[i].objNo == _objNo ){
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// 触っているマス
	/// </summary>
	private bool GetTouchGrid( out int _h, out int _v ){
		// Scans for the first cell whose GRID_SIZE square contains finger 0. A touch on a shared
		// edge goes to the lower h, then the lower v.
		for( _h = 0; _h < GRID_HORIZONTAL_NUM; ++_h ){
			for( _v = 0; _v < GRID_VERTICAL_NUM; ++_v ){
				if( SingletonCustom<TouchManager>.Instance.CheckTouchInArea( GetGridPos( _h, _v ), GRID_SIZE ) ){
					return true;
				}
			}
		}
		// _h is already GRID_HORIZONTAL_NUM here. _v must still be assigned because it is an out
		// parameter.
		_v = 0;
		return false;
	}

	private Vector3 GetGridPos( int _h, int _v ){
		// Writes into the shared CalcManager scratch vector. Since Vector3 is a struct, the caller
		// gets a copy. h moves right and v moves down from the anchor cell.
		CalcManager.mCalcVector3 = mGridAnchor.position;
		CalcManager.mCalcVector3.x += GRID_SIZE.x * _h;
		CalcManager.mCalcVector3.y -= GRID_SIZE.y * _v;
		return CalcManager.mCalcVector3;
	}

	/// <summary>
	/// 選択枠を選択中のオブジェクトに合わせる
	/// </summary>
	private void FrameUpdate(){
		// The frame is visible only when something is selected and delete mode is off.
		mSelectFrame.gameObject.SetActive( mSelectNo >= 0 && !mDeleteMode );
		if( mSelectNo >= 0 ){
			Vector2 size = mObj[mSelectNo].GetSize( false );
			mSelectFrame.SetFrameSize( ( int )size.x, ( int )size.y );
			// 回さずに枠の位置だけ合わせる
			mObj[mSelectNo].ObjRotation( 0, false, mSelectFrame.gameObject, false );
		}
	}

	/// <summary>
	/// 画面操作できるか
	/// </summary>
	private bool IsButtonActive(){
		return !SingletonCustom<SceneManager>.Instance.GetFadeFlg() && !SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() && !SingletonCustom<Scene_EditHelp>.Instance.IsShow();
	}

	/// <summary>
	/// ステージテキスト（"背景色,版/横,縦,番号,拡大数,回転数/..."）
	/// </summary>
	private string GetStageData(){
		// Produces text such as "0,2/1,3,5,0,1": background 0, version 2, then one object at h 1,
		// v 3 with number 5, no expansion and one turn.
		string data = mBackColor + "," + STAGE_VERSION;
		for( int i = 0; i < mObjData.Count; ++i ){
			data += "/" + mObjData[i].h + "," + mObjData[i].v + "," + mObjData[i].objNo + "," + mObjData[i].scaling + "," + mObjData[i].rot;
		}
		return data;
	}
}

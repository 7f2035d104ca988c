/*
 * Keeps one placeable stage object's grid footprint in step with its quarter-turn count and
 * expansion count. Rotating or expanding only changes those two counters. UpdateShape then turns
 * them into a body rotation and offset, plus a resized and shifted BoxCollider2D, so the root
 * stays on the top-left cell. The first UpdateShape call measures one cell from the collider's
 * starting size, and later calls reuse that value. GetSize is the one source of cell counts for
 * the shape, the palette icon scale and the caller's placement checks.
 */
using UnityEngine;

/// <summary>
/// エディットで配置するオブジェクト（プレハブごとに1つ）
/// ルートはマス目の左上のマスの中心に置く。ヒットエリアはルートのBoxCollider2Dで、マスの大きさはヒットエリアとマス数から求める
/// 回転は90度ずつ、拡大は1回ごとに拡大方向へマスが増える
/// </summary>
public class StageEdit_Obj : MonoBehaviour {

	//--- 外部参照パラメータ ---
	[Header("マス数(横,縦)")]
	[SerializeField] private Vector2		mSize = Vector2.one;

	/// <summary>
	/// Cells added per expansion step. A zero value means the object cannot grow, and ObjExpand
	/// then holds the count at 0.
	/// </summary>
	[Header("拡大1回で増えるマス数")]
	[SerializeField] private Vector2		mExpandSize = Vector2.zero;

	[Header("ヒットエリア(占めるマス)")]
	[SerializeField] private BoxCollider2D	mHitArea;

	[Header("回転させる本体")]
	[SerializeField] private Transform		mBody;

	[Header("拡大に合わせて伸ばすもの")]
	[SerializeField] private Transform		mScaleObj;

	[Header("重なり枠")]
	[SerializeField] private GameObject		mOverlapFrame;

	[Header("色を変えるスプライト")]
	[SerializeField] private tk2dSprite[]	mColorSprite = new tk2dSprite[0];

	[Header("プレイ時に有効にするオブジェクト")]
	[SerializeField] private GameObject[]	mObj = new GameObject[0];

	//--- プライベート変数 ---
	private int		mRot;		// 回転数(90度単位)
	/// <summary>
	/// Number of expansion steps applied. GetSize adds mExpandSize once for each step.
	/// </summary>
	private int		mScaling;	// 拡大数
	private int		mColorNo;
	/// <summary>
	/// Size of one cell in collider units. Zero means it has not been measured yet.
	/// </summary>
	private Vector2	mCell;		// 1マスの大きさ

	/// <summary>
	/// 初期化（番号と版は呼び出し側が選んだプレハブで決まるので、色だけ適用）
	/// </summary>
	public void Init( int _objNo, int _colorNo, int _stageVersion ){
		ColorUpdate( _colorNo, false );
		UpdateShape();
	}

	/// <summary>
	/// 重なり枠の表示
	/// </summary>
	public void ShowOverlapFrame( bool _flg ){
		mOverlapFrame.SetActive( _flg );
	}

	/// <summary>
	/// 回転（_num×90度、_reverseなら逆回り）。_frameは新しい位置に移す枠
	/// </summary>
	public void ObjRotation( int _num, bool _se, GameObject _frame, bool _reverse ){
		// Wraps into 0..3 in either direction. The added 4 undoes C#'s negative remainder, e.g.
		// mRot 0 reversed by 1 gives (-1 % 4 + 4) % 4 = 3.
		mRot = ( ( mRot + ( _reverse ? -_num : _num ) ) % 4 + 4 ) % 4;
		UpdateShape();

		if( _frame != null ){
			// Runs after UpdateShape, so the frame lands on the centre of the already resized
			// collider.
			CalcFrame( _frame );
		}
		if( _se ){
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
		}
	}

	/// <summary>
	/// 拡大（_expandなら1段階大きく、falseなら元の大きさに戻す）
	/// </summary>
	public void ObjExpand( bool _se, bool _expand ){
		// A false call, or an object with no expand size, resets to the base size instead of
		// stepping down one step.
		mScaling = _expand && mExpandSize != Vector2.zero ? mScaling + 1 : 0;
		UpdateShape();

		if( _se ){
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
		}
	}

	/// <summary>
	/// プレイ用に切り替え
	/// </summary>
	public void ObjActive(){
		// CheckHitObject ignores disabled colliders, so a touch can no longer pick this object up
		// after the switch.
		mHitArea.enabled = false;
		mOverlapFrame.SetActive( false );
		for( int i = 0; i < mObj.Length; ++i ){
			mObj[i].SetActive( true );
		}
	}

	/// <summary>
	/// プレイ時のオブジェクト（ボールは[0]）
	/// </summary>
	public GameObject[] GetObj(){
		return mObj;
	}

	/// <summary>
	/// 色の変更（_allなら全スプライト、falseならブロック部分だけ）
	/// </summary>
	public void ColorUpdate( int _colorNo, bool _all ){
		mColorNo = _colorNo;
		// The true argument makes _all reach inactive child sprites as well.
		tk2dSprite[] sprite = _all ? GetComponentsInChildren<tk2dSprite>( true ) : mColorSprite;
		for( int i = 0; i < sprite.Length; ++i ){
			sprite[i].color = StageEditDataManager.BLOCK_COLOR[_colorNo];
		}
	}

	/// <summary>
	/// ボタンの1マスに収まる大きさにする
	/// </summary>
	public void NormalizeSize(){
		// Divides by the longer footprint side so the whole object fits one cell, e.g. a 2x3
		// footprint gets scale 1/3.
		transform.localScale = Vector3.one / Mathf.Max( GetSize( false ).x, GetSize( false ).y );
	}

	/// <summary>
	/// マス数（_local:オブジェクトの向きで / false:回転後のマス目上で）
	/// </summary>
	public Vector2 GetSize( bool _local ){
		Vector2 size = mSize + mExpandSize * mScaling;
		// Rotations 1 and 3 turn the object sideways, so the footprint swaps width and height,
		// e.g. a 1x3 base at mRot 1 covers 3x1.
		if( !_local && mRot % 2 == 1 ){
			return new Vector2( size.y, size.x );
		}
		return size;
	}

	public int GetColorNo(){
		return mColorNo;
	}

	/// <summary>
	/// 回転・拡大を本体とヒットエリアに反映（回転後も左上のマスが原点）
	/// </summary>
	private void UpdateShape(){
		// Measured only once, from the collider's serialized size divided by the base cell count.
		// Later calls would see the already resized collider.
		if( mCell == Vector2.zero ){
			mCell = new Vector2( mHitArea.size.x / mSize.x, mHitArea.size.y / mSize.y );
		}
		Vector2 size = GetSize( true );
		Quaternion rot = Quaternion.Euler( 0, 0, 90 * mRot );
		// end is the offset from the first cell to the last cell of the local shape, after
		// rotation.
		Vector3 end = rot * new Vector3( ( size.x - 1 ) * mCell.x, -( size.y - 1 ) * mCell.y, 0 );
		mBody.localRotation = rot;
		// Moving the body by the negative parts of end keeps every rotated cell right of and below
		// the root. For example, a 3x1 object with 64-unit cells at mRot 2 has end (-128, 0), so
		// the body shifts +128 in x.
		mBody.localPosition = new Vector3( -Mathf.Min( 0, end.x ), -Mathf.Max( 0, end.y ), mBody.localPosition.z );
		if( mScaleObj != null ){
			// The stretch is relative to the base size, e.g. a 1x1 base grown to 1x3 scales y by
			// 3.
			mScaleObj.localScale = new Vector3( size.x / mSize.x, size.y / mSize.y, 1 );
		}

		Vector2 foot = GetSize( false );
		mHitArea.size = new Vector2( foot.x * mCell.x, foot.y * mCell.y );
		// Centres the collider on the footprint, half of (footprint minus one cell) right of and
		// below the root.
		mHitArea.offset = new Vector2( ( foot.x - 1 ) * mCell.x * 0.5f, -( foot.y - 1 ) * mCell.y * 0.5f );
	}

	/// <summary>
	/// 枠を占めるマスの中心へ
	/// </summary>
	private void CalcFrame( GameObject _frame ){
		Vector3 pos = mHitArea.bounds.center;
		pos.z = _frame.transform.position.z;
		_frame.transform.position = pos;
	}
}

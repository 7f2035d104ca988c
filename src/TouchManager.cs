/*
 * Turns mouse or touch input into up to five finger records in world space. Every query calls
 * Refresh first, and Refresh reads input only once per frame, so results do not depend on whether
 * this Update runs before or after the caller's. Real touches take priority; without them the left
 * mouse button drives finger 0. Hit tests compare the latest finger position with a centre and
 * size, given directly or taken from a Collider2D's bounds.
 */
using UnityEngine;

// タッチ入力の管理（指ごとに押した・動かした・離した、当たり判定、ドラッグ量）
public class TouchManager : SingletonCustom<TouchManager>
{
	public enum TOUCH_TYPE
	{
		DOWN,		// 押した瞬間
		MOVE,		// 押している間
		UP,			// 離した瞬間
	}

	private const int FINGER_NUM = 5;

	// 指ごとの状態（座標はワールド座標）
	private struct FingerData
	{
		public bool mDown;
		public bool mHold;
		public bool mUp;
		/// <summary>
		/// Set when the finger was reported this frame. A finger not reported loses its hold.
		/// </summary>
		public bool mSeen;
		public Vector3 mDownPos;
		public Vector3 mPrevPos;
		public Vector3 mPos;
	}
	private FingerData[] mFinger = new FingerData[FINGER_NUM];
	private int mUpdateFrame = -1;

	// 計算用
	public Vector3 mCalcVector3;

	private void Update()
	{
		Refresh();
	}

	// 1フレームに1回入力を読む（呼ばれた順に関係なく同じ結果）
	private void Refresh()
	{
		if( mUpdateFrame == Time.frameCount ){
			return;
		}
		mUpdateFrame = Time.frameCount;

		for( int i = 0; i < FINGER_NUM; i++ ){
			// Only the one-frame flags are cleared. Positions and hold carry over to the next
			// frame.
			mFinger[i].mDown = mFinger[i].mUp = mFinger[i].mSeen = false;
		}
		if( Input.touchCount > 0 ){
			foreach( Touch touch in Input.touches ){
				// Touches with finger ids of FINGER_NUM or higher are dropped.
				if( touch.fingerId < FINGER_NUM ){
					SetFinger( touch.fingerId, touch.position, touch.phase == TouchPhase.Began, touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled );
				}
			}
		} else if( Input.GetMouseButton( 0 ) || Input.GetMouseButtonUp( 0 ) ){
			// The mouse-up frame is still reported, with hold already false.
			SetFinger( 0, Input.mousePosition, Input.GetMouseButtonDown( 0 ), Input.GetMouseButtonUp( 0 ) );
		}
		for( int i = 0; i < FINGER_NUM; i++ ){
			// 入力のなくなった指
			if( !mFinger[i].mSeen ){
				mFinger[i].mHold = false;
			}
		}
	}

	private void SetFinger( int _no, Vector3 _screenPos, bool _down, bool _up )
	{
		Vector3 pos = ToWorld( _screenPos );
		if( _down ){
			mFinger[_no].mDownPos = pos;
			mFinger[_no].mPrevPos = pos;
		} else {
			// The last position becomes the previous one, so GetMouseDeltaPos gives this frame's
			// motion. On a press both are set to the press point, so the delta starts at zero.
			mFinger[_no].mPrevPos = mFinger[_no].mPos;
		}
		mFinger[_no].mPos = pos;
		mFinger[_no].mDown = _down;
		mFinger[_no].mUp = _up;
		mFinger[_no].mHold = !_up;
		mFinger[_no].mSeen = true;
	}

	// スクリーン座標をメインカメラでワールド座標に
	private Vector3 ToWorld( Vector3 _screenPos )
	{
		Camera cam = Camera.main;
		if( cam == null ){
			// Without a main camera, screen coordinates are returned unchanged.
			return _screenPos;
		}
		Vector3 pos = cam.ScreenToWorldPoint( _screenPos );
		pos.z = 0.0f;
		return pos;
	}

	private FingerData Finger( int _finger )
	{
		Refresh();
		if( _finger < 0 || _finger >= FINGER_NUM ){
			// An out-of-range finger reads as an empty record with every flag false.
			return new FingerData();
		}
		return mFinger[_finger];
	}

	public bool CheckTouchFlg( TOUCH_TYPE _type )
	{
		switch( _type ){
		case TOUCH_TYPE.DOWN:	return CheckTouchDown();
		case TOUCH_TYPE.MOVE:	return CheckTouchMove();
		default:				return CheckTouchUp();
		}
	}

	public bool CheckTouchDown( int _finger = 0 )
	{
		return Finger( _finger ).mDown;
	}

	public bool CheckTouchMove( int _finger = 0 )
	{
		return Finger( _finger ).mHold;
	}

	public bool CheckTouchUp( int _finger = 0 )
	{
		return Finger( _finger ).mUp;
	}

	// タッチ位置がオブジェクトのコライダーの中か
	public bool CheckHitObject( GameObject _obj, int _finger = 0 )
	{
		FingerData finger = Finger( _finger );
		// The up frame counts as touching, so a release over an object can still be tested.
		if( _obj == null || !( finger.mHold || finger.mUp ) ){
			return false;
		}
		Collider2D col = _obj.GetComponent<Collider2D>();
		if( col == null || !col.enabled ){
			return false;
		}
		Bounds bounds = col.bounds;
		return InArea( finger, bounds.center, bounds.size );
	}

	// タッチ位置が範囲（中心と大きさ、ワールド座標）の中か
	public bool CheckTouchInArea( Vector3 _center, Vector3 _size )
	{
		FingerData finger = Finger( 0 );
		return ( finger.mHold || finger.mUp ) && InArea( finger, _center, _size );
	}

	private bool InArea( FingerData finger, Vector3 _center, Vector3 _size )
	{
		// Edges are inclusive because the test uses <= against half the size.
		return Mathf.Abs( finger.mPos.x - _center.x ) <= _size.x * 0.5f && Mathf.Abs( finger.mPos.y - _center.y ) <= _size.y * 0.5f;
	}

	// 押してからの移動量（軸ごとの絶対値）
	public Vector2 MoveVec2Length()
	{
		FingerData finger = Finger( 0 );
		return new Vector2( Mathf.Abs( finger.mPos.x - finger.mDownPos.x ), Mathf.Abs( finger.mPos.y - finger.mDownPos.y ) );
	}

	// 押してからの移動距離
	public float MoveLength()
	{
		FingerData finger = Finger( 0 );
		return Length( finger.mDownPos, finger.mPos );
	}

	// このフレームの移動量
	public Vector3 GetMouseDeltaPos()
	{
		FingerData finger = Finger( 0 );
		return finger.mPos - finger.mPrevPos;
	}

	// 押してからの移動方向
	public Vector3 MoveDir( int _finger )
	{
		FingerData finger = Finger( _finger );
		return DirVec3( finger.mDownPos, finger.mPos );
	}

	// _fromから_toへの向き
	public Vector3 DirVec3( Vector3 _from, Vector3 _to )
	{
		return ( _to - _from ).normalized;
	}

	public float Length( Vector3 _pos1, Vector3 _pos2 )
	{
		return ( _pos1 - _pos2 ).magnitude;
	}

	public float Length( Vector3 _vec )
	{
		return _vec.magnitude;
	}
}

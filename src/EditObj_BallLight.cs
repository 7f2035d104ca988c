/*
 * Controls a ball that removes itself once it falls below minus half the height reported by the
 * camera manager, and that reverses its velocity when a collision contact lies deeper than 0.8 of
 * its radius inside its circle.
 */
using UnityEngine;


/// <summary>
/// 排除するボール制御
/// </summary>
public class EditObj_BallLight : MonoBehaviour {


	private Rigidbody2D		mRigidBody;
	private CircleCollider2D	mCollider;



	void Awake() {
		mRigidBody	= GetComponent<Rigidbody2D>();
		mCollider	= GetComponent<CircleCollider2D>();
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update() {

		// 回収
		if( transform.position.y < -SingletonCustom<GlobalCameraManager>.Instance.GetHeight() * 0.5f ) {
			Destroy( gameObject );
		}
	}

	/// <summary>
	/// 衝突したとき
	/// </summary>
	public void OnCollisionStay2D( Collision2D _col ) {

		// 衝突ポイントの数だけループ
		for( int i = 0; i < _col.contacts.Length; ++i ) {
			// 球内にEdgeがある場合
			if( CalcManager.Length( _col.contacts[i].point, mRigidBody.position ) < mCollider.radius * 0.8f ) {
				// 速度反転
				mRigidBody.velocity	*= -1.0f;
				// Leaving the loop matters because a second reversal in the same call would
				// restore the original velocity and cancel the bounce.
				break;	// 1回の衝突で反転は1度だけ
			}
		}
	}
}

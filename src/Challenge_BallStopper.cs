/*
 * Holds a ball still on the stage until the challenge begins, then lets physics move it. It
 * releases the ball once the box manager reports the stage has begun, or once a non-stage object
 * with a Rigidbody2D touches it. Releasing sets isKinematic false and destroys only this
 * component, so later frames never freeze the ball again.
 */
using UnityEngine;

public class Challenge_BallStopper : MonoBehaviour
{

	[SerializeField]
	private Challenge_BoxManager					m_Challenge_BoxManager;

	// Update is called once per frame
	void Update ()
	{
		// ゲームが始まっていたら
		if ( m_Challenge_BoxManager.stageBeginFlg == true ) {
			// 動くように
			rigidbody2D.isKinematic = false;
			// 破棄
			Destroy( this );
		}
	}

	/// <summary>
	/// Runs only before the stage begins. A contact counts as the stage when the object's name
	/// contains "Challenge_Stage".
	/// </summary>
	void OnCollisionStay2D( Collision2D _col )
	{
		// 挑戦者ゲームが始まっていないし
		if ( m_Challenge_BoxManager.stageBeginFlg == false ) {
			// 接触したものがステージでなかったら
			if ( _col.gameObject.name.Contains( "Challenge_Stage" ) == false ) {
				// 物理で動くものだったら
				if ( _col.gameObject.rigidbody2D != null ) {
					// 動くように
					rigidbody2D.isKinematic = false;
					// 破棄
					Destroy( this );
				}
				// Non-stage contacts always return here, so they never reach the freeze below,
				// even without a Rigidbody2D.
				return;
			}

			// ステージにあたってた場合なら…
			Vector2 velocity = rigidbody2D.velocity;
			// Only a vertical speed from 0 up to just under 7 freezes the ball. For example, y =
			// -1 (falling) keeps moving. Challenge number 116 is excluded from the freeze.
			if ( velocity.y < 7.0f ) {
				// 落ちていないなら…
				if ( rigidbody2D.velocity.y >= 0.0f ) {
					//★親が回転しているので、落ちていないなら止めない
					if ( Scene_Challenge.GetSelectChallengeNo() != 116 ) {
						// ストップ
						rigidbody2D.isKinematic = true;
					}
				}
			}
		}
	}
}

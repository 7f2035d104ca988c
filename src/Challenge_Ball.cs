using UnityEngine;

/// <summary>
/// チャレンジのボール
/// ゲームが一時停止している間は動きを止めておき、Resumeで止めた時の動きに戻す
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class Challenge_Ball : MonoBehaviour
{
	//止めた時の速度
	private Vector2 mVelocity;
	private float mAngularVelocity;
	//止めているか
	private bool mPauseFlg;

	void Update()
	{
		if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME))
		{
			if (!mPauseFlg)
			{
				mVelocity = rigidbody2D.velocity;
				mAngularVelocity = rigidbody2D.angularVelocity;
				mPauseFlg = true;
			}
			//止めている間に放されても止めたまま
			rigidbody2D.velocity = Vector2.zero;
			rigidbody2D.angularVelocity = 0;
			rigidbody2D.isKinematic = true;
		}
		else
		{
			Resume();
		}
	}

	/// <summary>
	/// 一時停止で止めた動きに戻す
	/// </summary>
	public void Resume()
	{
		if (!mPauseFlg)
		{
			return;
		}
		rigidbody2D.isKinematic = false;
		rigidbody2D.velocity = mVelocity;
		rigidbody2D.angularVelocity = mAngularVelocity;
		mPauseFlg = false;
	}
}

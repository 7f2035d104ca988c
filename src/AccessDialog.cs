using UnityEngine;

// 通信中ダイアログ
public class AccessDialog : MonoBehaviour
{
	[SerializeField]
	private float mShiftY = 100.0f;		// バナーを避けてずらす量

	private Vector3 mDefPos;
	private bool mShiftFlg;

	public void Show()
	{
		gameObject.SetActive( true );
	}

	public void Hide()
	{
		if( mShiftFlg ){
			transform.localPosition = mDefPos;
			mShiftFlg = false;
		}
		gameObject.SetActive( false );
	}

	// バナーに重ならないようにずらす
	public void Shift()
	{
		if( mShiftFlg ){
			return;
		}
		mDefPos = transform.localPosition;
		transform.localPosition = mDefPos + new Vector3( 0.0f, mShiftY, 0.0f );
		mShiftFlg = true;
	}
}

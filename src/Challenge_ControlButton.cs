/*
 * Exposes an on-screen button through IsTouchButton, which is true when the touch manager reports
 * this GameObject hit by touch index 0 or 1. The stored BUTTON_TYPE is only returned, never used
 * in the hit test.
 */
using UnityEngine;

public class Challenge_ControlButton : MonoBehaviour
{
	public enum BUTTON_TYPE
	{
		LEFT = 0,
		RIGHT,
	};

	[SerializeField]
	private BUTTON_TYPE							mButtonType;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	// ボタンタイプを取得
	public BUTTON_TYPE GetButtonType()
	{
		return mButtonType;
	}

	// ボタンを押しているかの判定
	public bool IsTouchButton()
	{
		if ( SingletonCustom<TouchManager>.Instance.CheckHitObject( gameObject, 0 ) == true ) {
			return true;
		}
		if ( SingletonCustom<TouchManager>.Instance.CheckHitObject( gameObject, 1 ) == true ) {
			return true;
		}

		return false;
	}
}

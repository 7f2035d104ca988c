/*
 * Fills one row of a scrolling flag picker and handles taps on that row. SetData takes row index
 * _no, and image i shows flag _no * mNationalFlag.Length + i taken from NationalFlagData. The
 * selected flag is stored in StageEditDataManager, and all rows share it. Each row's Update
 * therefore hides its own selection frame once the selection falls outside the row. It also moves
 * the frame to a flag when a touch-up hits that flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// NFDialogItem.
/// </summary>
public class NFDialogItem : MonoBehaviour
{
	//===========================================================
	//
	//	プライベートメソッド
	// 
	//===========================================================
	/// <summary>
	/// マスタデータを格納する.
	/// </summary>
	/// <param name="_no">No.</param>
	/// <param name="_nfData">Parameter.</param>
	public void SetData(int _no, NationalFlagData _nfData )
	{ 
		// Example with 5 images: row 3 covers flags 15 to 19.
		mNFNoRoot = _no; //基準の番号

		// The "don't select" text is always hidden when a row is filled.
		mDontSelect.gameObject.SetActive( false );
		for( int i = 0; i < mNationalFlag.Length; i ++ )
		{
			// Slots past NATIONAL_FLAG_NUM are hidden. This applies to the last row when the flag
			// count is not a multiple of the row length.
			if( ( (_no * mNationalFlag.Length ) + i ) < StageEditDataManager.NATIONAL_FLAG_NUM ) //国旗のデータがあるなら
			{
				mNationalFlag[ i ].sprite = _nfData.GetNationalFlag( ( _no * mNationalFlag.Length ) + i );
			}
			else //あまりなら
			{
				mNationalFlag[ i ].gameObject.SetActive( false );
			}
			// If the stored selection falls in this row, the frame is moved over that flag and
			// shown.
			if( StageEditDataManager.GetNationalFlag() == ( ( mNFNoRoot * mNationalFlag.Length ) + i ) ) //現在選択をしているのが当サイクルならフレームを変更
			{ 
				mSelectFrame.SetPositionX( mNationalFlag[ i ].rectTransform.position.x );
				mSelectFrame.SetPositionY( mNationalFlag[ i ].rectTransform.position.y );

				mSelectFrame.gameObject.SetActive( true );
			}
		}
	}
	//===========================================================
	//
	//	Unity系メソッド
	// 
	//===========================================================
	void Update()
	{
		//選択を戻す
		if( StageEditDataManager.GetNationalFlag() < ( mNFNoRoot * mNationalFlag.Length ) || StageEditDataManager.GetNationalFlag() > ( mNFNoRoot * mNationalFlag.Length ) + ( mNationalFlag.Length - 1 ) )
		{
			// Example with 5 images in row 3: any selection below 15 or above 19 hides this row's
			// frame.
			mSelectFrame.gameObject.SetActive( false );
		}

		//国旗選択
		if( SingletonCustom<TouchManager>.Instance.CheckTouchFlg( TouchManager.TOUCH_TYPE.UP) )
		{
			for( int i = 0; i < mNationalFlag.Length; i ++ )
			{
					//タッチが国旗上で行われていたか 
				if( SingletonCustom<TouchManager>.Instance.CheckHitObject( mNationalFlag[ i ].gameObject ) ) 
				{
					// Tapping a flag stores its global index. Other rows then hide their frames on
					// their next Update.
					StageEditDataManager.SetNationalFlag( ( mNFNoRoot * mNationalFlag.Length ) + i ); //クリックした国旗をセットする

					mSelectFrame.SetPositionX( mNationalFlag[ i ].rectTransform.position.x );
					mSelectFrame.SetPositionY( mNationalFlag[ i ].rectTransform.position.y );

					mSelectFrame.gameObject.SetActive( true );
				}
			}
		}
	}

	/// <summary>
	/// 国旗
	/// </summary>
	[SerializeField, Header("国旗")]
	private Image[] mNationalFlag;

	/// <summary>
	/// 選択しない
	/// </summary>
	[SerializeField, Header("選択しない")]
	private Text mDontSelect;

	/// <summary>
	/// 選択フレーム
	/// </summary>
	[SerializeField, Header("選択フレーム")]
	private RectTransform mSelectFrame;

	private int mNFNoRoot;
}

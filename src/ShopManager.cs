/*
 * Opens the point or ad-removal purchase dialog over a background, loading product data on first
 * use. OpenDialog opens the chosen dialog at once if data is loaded. Otherwise it shows the access
 * dialog, starts LoadProductData and sets mInitWaitFlg, so the success callback opens the dialog.
 * Update shows the background only while a dialog is open and sends Escape to the current dialog's
 * close.
 */
using UnityEngine;
using System.Collections.Generic;			// これを書いてねC#のリストを使えるよ

public class ShopManager : MonoBehaviour
{
	public enum SHOP_TYPE
	{
		POINT,
		NON_AD,
	}

	[SerializeField]
	[Header("ポイント獲得ダイアログ")]
	private ShopPointDialog mPointDialog;

	[SerializeField]
	[Header("広告非表示ダイアログ")]
	private ShopNonAdDialog mNonAdDialog;

	[SerializeField]
	[Header("背景")]
	private tk2dSpriteController mBackGround;

	/// <summary>
	/// mInitFlg means products are loaded, mLoadingDataFlg means a request is in flight, and
	/// mInitWaitFlg means a dialog is waiting for the data.
	/// </summary>
	private	bool		mInitFlg;
	private bool		mLoadingDataFlg;
	private bool		mInitWaitFlg;
    private SHOP_TYPE   mShopType;
	private List<SolriLio.SatIABManager.ProductData> mProductData = new List<SolriLio.SatIABManager.ProductData>();

	private void Start()
	{
		mLoadingDataFlg = false;
	}
	
	private void LoadProductData()
	{
		// Skips the call when data is already loaded or a request is pending, so at most one
		// request runs at a time.
		if( mInitFlg || mLoadingDataFlg ){
			return;
		}

		mLoadingDataFlg = true;
		SolriLio.SatIABManager.Instance.LoadProductData(
			( List<SolriLio.SatIABManager.ProductData>list )=>{
				mInitFlg = true;
				if( DebugManager.Instance.IsShowLog() ){
					Debug.Log( "商品情報受け取り : 商品数 = " + list.Count );
				}
				mProductData.Clear();
				for( int i=0;i<list.Count;i++ ){
					mProductData.Add( list[i] );
				}
				SingletonCustom<NiftyNetwork>.Instance.ShowAccessDialog(false,false);
				// Opens the dialog the player asked for while the data was loading.
				if( mInitWaitFlg ){
					OpenDialog( mShopType );
					mInitWaitFlg = false;
				}
				mLoadingDataFlg = false;
			},
			()=>{
				// On failure mInitFlg stays false, so the next OpenDialog call requests the data
				// again.
				SingletonCustom<NiftyNetwork>.Instance.ShowAccessDialog(false,false);
				mLoadingDataFlg = false;
			}
		);
	}

    public void OpenDialog( SHOP_TYPE _type )
    {
		// Sets the background colour for the current language before showing it.
		if( Define.IsEnglishLanguage() ){
			mBackGround.SpriteColor = new Color32( 41,65,128,255 );
		}else{
			mBackGround.SpriteColor = Color.black;
		}
		mBackGround.gameObject.SetActive( true );
		mShopType = _type;
		if( mInitFlg ){
			switch( mShopType ){
			case SHOP_TYPE.POINT:		mPointDialog.Open( mProductData );		break;
			case SHOP_TYPE.NON_AD:		mNonAdDialog.Open( mProductData );		break;
			}
		}else{
			SingletonCustom<NiftyNetwork>.Instance.ShowAccessDialog(true,false);
			LoadProductData();
			mInitWaitFlg = true;
		}
    }

	private void Update()
	{
		mBackGround.gameObject.SetActive( mPointDialog.IsShow() || mNonAdDialog.IsShow() );

		// Escape closes the dialog of the last requested type, but only while no fade, network
		// access, help or other dialog is active.
		if( IsButtonActive() && Input.GetKeyDown( KeyCode.Escape ) ){
			switch( mShopType ){
			case SHOP_TYPE.POINT:		mPointDialog.ClickClose();		break;
			case SHOP_TYPE.NON_AD:		mNonAdDialog.ClickClose();		break;
			}
		}
	}

	private bool IsButtonActive()
	{
		return !SingletonCustom<SceneManager>.Instance.GetFadeFlg() && !SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg() && !SingletonCustom<Scene_Help>.Instance.IsShowHelp() && !SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog();
	}

	public bool IsShow()
	{
		return mPointDialog.IsShow() || mNonAdDialog.IsShow();
	}
}

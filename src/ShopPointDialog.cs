/*
 * Shows the point store. Open fills the ShopPointProduct slots with each store product whose id
 * contains the common product prefix, wires each slot to BuyPoint, and sets the button labels and
 * their sizes for the language. A product's point amount is read from its id with the prefix
 * removed. BuyPoint checks that amount against GameSaveData.GAME_POINT_MAX and either asks for
 * confirmation or buys at once through SatIABManager, and BuySuccess adds the same parsed amount.
 * The terms-of-use and support sub-dialogs are shown in place of this one and tracked in
 * mShopType, so ClickClose can return here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolriLio;

/// <summary>
/// ポイント購入ダイアログ
/// </summary>
public class ShopPointDialog : MonoBehaviour {

    /// <summary>
    /// ショップタイプ
    /// </summary>
    public enum SHOP_TYPE
    {
        POINT,   // ポイント
        TERMS_OF_USE,  // 利用規約
        SUPPORT, //サポ－ト
        NONAD, // 非広告
    }

    /// <summary>
    /// 現在のショップタイプ
    /// </summary>
    private SHOP_TYPE mShopType;

    [Header("商品リスト")]
    [SerializeField] private ShopPointProduct[] mPointProduct; // ポイント商品

    /// <summary>
    /// The number of slots filled by the latest Open. Slots beyond it keep whatever data they had
    /// before.
    /// </summary>
    private int mProductNum; // 商品数

    // プロダクトID
    private static string COMMON_PRODUCT_NAME = "jp.co.dravito.lormerio.turnworldcenter.point."; // プロダクトベース名
    /// <summary>
    /// Kept across the confirmation dialog and the purchase callbacks, so _BuyPointOk and
    /// BuySuccess know which product is being bought.
    /// </summary>
    private string mBuyProductId; // 購入用プロダクトID

    [Header("利用規約")]
    [SerializeField] private TermsOfUseDialog mTermsOfUseDialog; // 利用規約ダイアログ

    [Header("サポート")]
    [SerializeField] private ShopSupportDialog mSupportDialog; // サポートダイアログ

    [Header("ボタン")]
    [SerializeField] private TextMesh[] mButtonText;

    [Header("ショップマネージャー")]
    [SerializeField] private ShopManager mShopManager; // ショップマネージャー


    private float BUTTON_TEXT_SIZE_EN = 5.0f;
    private float BUTTON_TEXT_SIZE_JP = -1;


    /// <summary>
    /// ダイアログ表示
    /// </summary>
    /// <param name="_productData">商品データ</param>
    public void Open(List<SatIABManager.ProductData> _productData)
    {
        mShopType = SHOP_TYPE.POINT;
        mProductNum = 0;

        Debug.Log("商品数(ポイント) = " + _productData.Count);

        for (int i = 0; i < _productData.Count; i++)
        {
            // Matches the prefix anywhere in the id and fills slots in list order. mPointProduct
            // therefore needs at least as many elements as there are matching products.
            if (_productData[i].product_id.IndexOf(COMMON_PRODUCT_NAME) >= 0)
            {
                Debug.Log("i = " + i + "title = " + _productData[i].title + "price" + _productData[i].price);

                mPointProduct[mProductNum].SetProductData(_productData[i].product_id, _productData[i].title,
                    _productData[i].price, BuyPoint);
                mProductNum++;
            }
        }

        // テキスト設定
        mButtonText[0].text = TextData.GetGameText(TextData.GAME_TEXT_TYPE.TERMS_OF_USE);
        // mButtonText needs at least two elements: index 0 for terms of use and index 1 for
        // support. Every element is resized below.
        mButtonText[1].text = TextData.GetGameText(TextData.GAME_TEXT_TYPE.SUPPORT);

        if (BUTTON_TEXT_SIZE_JP < 0)
        {
            // Captured once from the first label's authored size, before any English size is
            // written, so later Japanese opens restore it.
            BUTTON_TEXT_SIZE_JP = mButtonText[0].characterSize;
        }

        if (Define.IsEnglishLanguage())
        {
            for (int i = 0; i < mButtonText.Length; i++)
            {
                mButtonText[i].characterSize = BUTTON_TEXT_SIZE_EN;
            }
        }
        else
        {
            for (int i = 0; i < mButtonText.Length; i++)
            {
                mButtonText[i].characterSize = BUTTON_TEXT_SIZE_JP;
            }
        }

        // ダイアログ表示
        gameObject.SetActive(true);
    }

    /// <summary>
    /// ポイント購入
    /// </summary>
    /// <param name="_productId"></param>
    private void BuyPoint(string _productId)
    {
        mBuyProductId = _productId;

        // The id without the prefix must be an integer string, or int.Parse throws. For example,
        // with 9,800 points held and a maximum of 10,000, a 500-point product gives 10,300, so the
        // player is asked first. In that dialog, the first button is paired with this object and
        // the method name BuyPointOk, and the second with nothing.
        if (GameSaveData.GetGamePoint() + int.Parse(_productId.Replace(COMMON_PRODUCT_NAME, string.Empty)) > GameSaveData.GAME_POINT_MAX)
        {
            // 直接ダイアログを開く
            Tk2dDialogManager.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.POINT_LIMIT_OVER),
                new GameObject[]{gameObject, null},
                new string[]{"BuyPointOk", string.Empty},
                new string[] { "yes", "no" });
        }
        else
        {
            SatIABManager.Instance.PurchaseProduct(_productId, BuySuccess, BuyFailure);
        }
    }

    /// <summary>
    /// ポイント購入許可
    /// </summary>
    private void BuyPointOk()
    {
        StartCoroutine(_BuyPointOk());
    }

    /// <summary>
    /// ポイント購入許可
    /// </summary>
    private IEnumerator _BuyPointOk()
    {
        // ダイアログが閉じるのを待つ
        while (Tk2dDialogManager.Instance.IsOpenDialog())
        {
            // Checks once per frame, so the purchase starts only after the confirmation dialog has
            // closed.
            yield return null;
        }

        // 購入開始
        SatIABManager.Instance.PurchaseProduct(mBuyProductId, BuySuccess, BuyFailure);
    }

    /// <summary>
    /// 購入成功
    /// </summary>
    private void BuySuccess()
    {
        // ポイント加算
        GameSaveData.AddGamePoint(int.Parse(mBuyProductId.Replace(COMMON_PRODUCT_NAME, string.Empty)));

        // In English, the "?" in the message is replaced by the point amount. The Japanese message
        // gets the amount as a prefix instead.
        if (Define.IsEnglishLanguage())
        {
            // 購入成功ダイアログ表示
            Tk2dDialogManager.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.SUCCESS_BUY_POINT).Replace("?", mBuyProductId.Replace(COMMON_PRODUCT_NAME, string.Empty)));
        }
        else
        {
            // 購入成功ダイアログ表示
            Tk2dDialogManager.Instance.OpenDialog(mBuyProductId.Replace(COMMON_PRODUCT_NAME, string.Empty) + TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.SUCCESS_BUY_POINT));
        }

    }

    /// <summary>
    /// 購入失敗
    /// </summary>
    private void BuyFailure()
    {
        // エラー終了ダイアログ表示
        Tk2dDialogManager.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.FAILURE_BUY));
    }


    /// <summary>
    /// 閉じるボタン クリック
    /// </summary>
    public void ClickClose()
    {
        // 非表示
        switch (mShopType)
        {
            // POINT closes this dialog. The two sub-dialog cases hide the sub-dialog, show this
            // one again and reset the mode. NONAD has no case here, so it only plays the sound.
            case SHOP_TYPE.POINT:   // ポイント
                gameObject.SetActive(false);
                break;
            case SHOP_TYPE.TERMS_OF_USE: // 利用規約
                mTermsOfUseDialog.Hide();
                gameObject.SetActive(true);
                mShopType = SHOP_TYPE.POINT;
                break;
            case SHOP_TYPE.SUPPORT: // サポート
                mSupportDialog.Hide();
                gameObject.SetActive(true);
                mShopType = SHOP_TYPE.POINT;
                break;
            default:
                break;
        }

        // 決定音 再生
        AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 表示
    /// </summary>
    /// <param name="_flg"></param>
    public void Open(bool _flg)
    {
        // Toggles visibility only; the products and label texts are not refreshed.
        gameObject.SetActive(_flg);
    }

    /// <summary>
    /// 表示中かどうか
    /// </summary>
    /// <returns></returns>
    public bool IsShow()
    {
        // Counts the two sub-dialogs as well, because this object is inactive while either of them
        // is shown.
        return gameObject.activeSelf || mTermsOfUseDialog.gameObject.activeSelf || mSupportDialog.gameObject.activeSelf;
    }

    /// <summary>
    /// 利用規約ボタン クリック
    /// </summary>
    private void ClickTermsOfUse()
    {
        gameObject.SetActive(false);
        mTermsOfUseDialog.Open(ClickClose);
        mShopType = SHOP_TYPE.TERMS_OF_USE;

        // 決定音 再生
        AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// サポートボタン クリック
    /// </summary>
    private void ClickSupport()
    {
        gameObject.SetActive(false);
        mSupportDialog.Open(ClickClose);
        mShopType = SHOP_TYPE.SUPPORT;

        // 決定音 再生
        AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 非広告をクリック
    /// </summary>
    public void ClickNonAd()
    {
        // Closes this dialog first (in POINT mode that hides it and plays the sound), then asks
        // ShopManager to open the non-ad dialog.
        ClickClose();
        mShopManager.OpenDialog(ShopManager.SHOP_TYPE.NON_AD);
    }

}

/*
 * Shows the store dialog for removing ads. Open picks the product whose id contains "nonad" from
 * the store list, shows its price or a purchased label, and activates the dialog, which fires
 * OnEnable to set the button and explanatory text sizes for the language. The buy button goes
 * through SatIABManager.PurchaseProduct and the restore button through SatIABManager.Restore; on
 * success both show the purchased label and call AdManager.NotAvailableAd. The terms-of-use and
 * support buttons hide this dialog, open a sub-dialog with ClickClose as its close callback, and
 * record the sub-dialog in mShopType. ClickClose uses that to decide whether to close everything
 * or come back here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SolriLio;

/// <summary>
/// 非広告ダイアログ
/// </summary>
public class ShopNonAdDialog : MonoBehaviour {
    /// <summary>
    /// ショップタイプ
    /// </summary>
    public enum SHOP_TYPE
    {
        TERMS_OF_USE, // 利用規約
        SUPPORT, // サポート
        NONAD, // 非広告
    }
    /// <summary>
    /// 現在のショップタイプ
    /// </summary>
    private SHOP_TYPE mShopType;

    // プロダクトID
    private static string NON_AD = "nonad"; // 非広告ID
    /// <summary>
    /// Set by Open from the matched product. If no product matches, it keeps the value from an
    /// earlier Open.
    /// </summary>
    private string mProductId;

    [Header("値段")]
    [SerializeField] private TextMesh mPriceText; // 値段用テキストメッシュ

    [SerializeField, Header("復元")]
    private TextMesh mRestoreText;

    [Header("利用規約")]
    [SerializeField] private TextMesh mTermsOfUseText; // 利用規約用テキストメッシュ

    [SerializeField, Header("デバッグ")]
    private GameObject[] mDebug;

    [SerializeField,Header("説明文")]
    private TextMesh[] mExplanatoryText;

    [Header("利用規約")]
    [SerializeField] private TermsOfUseDialog mTermsOfUseDialog; // 利用規約ダイアログ

    [Header("サポート")]
    [SerializeField] private ShopSupportDialog mSupportDialog; // サポートダイアログ

    [Header("ショップマネージャー")]
    [SerializeField] private ShopManager mShopManager; // ショップマネージャー


    private float BUTTON_TEXT_SIZE_EN = 5.5f;
    /// <summary>
    /// A negative value means the size has not been captured yet. The first OnEnable or Open stores
    /// the authored characterSize here before any English size is written, so a later Japanese
    /// display gets the original size back.
    /// </summary>
    private float BUTTON_TEXT_SIZE_JP = -1;
    /// <summary>
    /// Indexed by the position in mExplanatoryText, in step with TEXT_SIZE_JP, so that array may
    /// hold at most two texts.
    /// </summary>
    private float[] TEXT_SIZE_EN = {8.0f, 6.0f};
    private float[] TEXT_SIZE_JP = {12.0f, 7.0f};

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        for (int i = 0; i < mDebug.Length; i++)
        {
            // Each debug object's visibility is set once here, from whether DebugManager reports
            // the MAX debug type. Later changes are not picked up.
            mDebug[i].SetActive(DebugManager.Instance.IsDebug(DebugManager.DEBUG_TYPE.MAX));
        }
    }

    private void OnEnable()
    {
        // テキストサイズ設定
        if (BUTTON_TEXT_SIZE_JP < 0)
        {
            // Open writes its texts and only then calls SetActive(true); on a first open from the
            // inactive state, that call is what runs this method. In that case the Japanese size
            // has already been captured from the terms-of-use text in Open, and it is reused here
            // for the restore and price texts.
            BUTTON_TEXT_SIZE_JP = mRestoreText.characterSize;
        }
        // リストア
        mRestoreText.text = TextData.GetGameText(TextData.GAME_TEXT_TYPE.RESTORE);
        if (Define.IsEnglishLanguage())
        {
            mRestoreText.characterSize = BUTTON_TEXT_SIZE_EN;
            mPriceText.characterSize = BUTTON_TEXT_SIZE_EN;
        }
        else
        {
            mRestoreText.characterSize = BUTTON_TEXT_SIZE_JP;
            mPriceText.characterSize = BUTTON_TEXT_SIZE_JP;
        }
        // 説明文
        for (int i = 0; i < mExplanatoryText.Length; i++)
        {
            if (Define.IsEnglishLanguage())
            {
                mExplanatoryText[i].characterSize = TEXT_SIZE_EN[i];
            }
            else
            {
                mExplanatoryText[i].characterSize = TEXT_SIZE_JP[i];
            }
        }
    }

    /// <summary>
    /// ダイアログ表示
    /// </summary>
    /// <param name="_productData">商品データ</param>
    public void Open(List<SatIABManager.ProductData> _productData)
    {
        mShopType = SHOP_TYPE.NONAD;

        for (int i = 0; i < _productData.Count; i++)
        {
            // Each matching product overwrites mProductId and the price text, so with several
            // matches the last one in the list wins.
            if (_productData[i].product_id.IndexOf(NON_AD) >= 0)
            {
                // 商品ID取得
                mProductId = _productData[i].product_id;
                // 価格設定
                if (AdManager.IsAvailablAdFlg)
                {
                    // While ads are still on, the store price is shown; otherwise the purchased
                    // label replaces it.
                    mPriceText.text = _productData[i].price;
                }
                else
                {
                    mPriceText.text = TextData.GetGameText(TextData.GAME_TEXT_TYPE.PURCHASED);
                }
            }
        }

        // テキスト設定
        mTermsOfUseText.text = TextData.GetGameText(TextData.GAME_TEXT_TYPE.TERMS_OF_USE);

        if (BUTTON_TEXT_SIZE_JP < 0)
        {
            BUTTON_TEXT_SIZE_JP = mTermsOfUseText.characterSize;
        }

        if (Define.IsEnglishLanguage())
        {
            mTermsOfUseText.characterSize = BUTTON_TEXT_SIZE_EN;
        }
        else
        {
            mTermsOfUseText.characterSize = BUTTON_TEXT_SIZE_JP;
        }

        // ダイアログ表示
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 購入ボタン クリック
    /// </summary>
    private void ClickNonAd()
    {
        // Without braces the condition covers only the purchase call. The button sound plays even
        // when ads are already off and nothing is bought.
        if(AdManager.IsAvailablAdFlg)
            // 非広告購入
            SatIABManager.Instance.PurchaseProduct(mProductId, BuySuccess, BuyFailure);

        // 決定音
        AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 購入成功
    /// </summary>
    private void BuySuccess()
    {
        // 購入成功ダイアログ表示
        Tk2dDialogManager.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.SUCCESS_BUY));

        // Replaces the price with the purchased label at once, so the open dialog shows the
        // purchase before it is closed.
        mPriceText.text = TextData.GetGameText(TextData.GAME_TEXT_TYPE.PURCHASED);
        AdManager.Instance.NotAvailableAd();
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
    /// リストアボタン クリック
    /// </summary>
    private void ClickRestore()
    {
        // リストア確認
        Restore();

        // 決定音
        AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// リストア確認
    /// </summary>
    private void Restore()
    {
        // 通信ダイアログ表示
        NiftyNetwork.Instance.ShowAccessDialog(true, false);

        // リストア
        SatIABManager.Instance.Restore(

            // 成功（0〜の順番でデータを返す）
            (List<SatIABManager.ProductData> list) => {

                // The access dialog shown before Restore is hidden first in both callbacks, before
                // any result dialog opens.
                NiftyNetwork.Instance.ShowAccessDialog(false);
                
                // リストアされるプロダクトが存在した場合
                for (int i = 0; i < list.Count; i++)
                {
                    // The first restored product whose id contains "nonad" ends the scan. If none
                    // is found, the same FAILURE_RESTORE dialog is shown as when the restore call
                    // fails.
                    if (list[i].product_id.IndexOf(NON_AD) >= 0)
                    {
                        // リストア成功ダイアログ表示
                        Tk2dDialogManager.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.SUCCESS_RESTORE),
                            null, string.Empty, -1f, 0f, Define.IsEnglishLanguage() ? 650f : -1f);

                        mPriceText.text = TextData.GetGameText(TextData.GAME_TEXT_TYPE.PURCHASED);
                        AdManager.Instance.NotAvailableAd();

                        Debug.Log("リストア成功");
                        return;
                    }
                }

                // リストアされるプロダクトが存在しない場合
                Tk2dDialogManager.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.FAILURE_RESTORE),
                    null, string.Empty, -1f, 0f, Define.IsEnglishLanguage() ? 600f : -1f);
                Debug.Log("リストア対象なし");
            },

           // 失敗
           () => {
               NiftyNetwork.Instance.ShowAccessDialog(false);

               Tk2dDialogManager.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.FAILURE_RESTORE),
                    null, string.Empty, -1f, 0f, Define.IsEnglishLanguage() ? 600f : -1f);

               Debug.Log("リストア失敗");
           }
        );
    }

    /// <summary>
    /// 閉じるボタン クリック
    /// </summary>
    public void ClickClose()
    {
        // 非表示
        switch (mShopType)
        {
            // NONAD closes this dialog. The other two cases arrive from a sub-dialog's close
            // button: they hide that sub-dialog, show this one again and reset the mode, so the
            // next close shuts this dialog.
            case SHOP_TYPE.NONAD:
                gameObject.SetActive(false);
                break;
            case SHOP_TYPE.TERMS_OF_USE:
                // モードを戻す
                mTermsOfUseDialog.Hide();
                gameObject.SetActive(true);
                mShopType = SHOP_TYPE.NONAD;
                break;
            case SHOP_TYPE.SUPPORT:
                // モードを戻す
                mSupportDialog.Hide();
                gameObject.SetActive(true);
                mShopType = SHOP_TYPE.NONAD;
                break;
            default:
                break;
        }

        // 決定音
        AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 強制非表示
    /// </summary>
    public void Hide()
    {
        // Unlike ClickClose, this leaves mShopType and any open sub-dialog as they are and plays
        // no sound.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 表示の有無
    /// </summary>
    /// <returns></returns>
    public bool IsShow()
    {
        // Reports only this object. While a sub-dialog is open this object is inactive, so the
        // result is false then.
        return gameObject.activeSelf;
    }

    /// <summary>
    /// 利用規約ボタン クリック
    /// </summary>
    private void ClickTermsOfUse()
    {
        // Hides this dialog before opening the sub-dialog. The sub-dialog's close button later
        // calls ClickClose, which depends on the mShopType set below.
        gameObject.SetActive(false);
        mTermsOfUseDialog.Open(ClickClose);
        mShopType = SHOP_TYPE.TERMS_OF_USE;

        // 決定音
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

        // 決定音
        AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// デバック ON
    /// </summary>
    private void DebugAdOn()
    {
        // These debug buttons set AdManager's ad availability directly, without a purchase.
        AdManager.Instance.AvailableAd();
    }
    /// <summary>
    /// デバック OFF
    /// </summary>
    private void DebugAdOff()
    {
        AdManager.Instance.NotAvailableAd();
    }

}

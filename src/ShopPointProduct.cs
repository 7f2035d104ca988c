/*
 * Holds one point-product button. SetProductData stores the product id and the callback and writes
 * the name and price texts. ClickProduct passes the id to that callback, which ShopPointDialog
 * sets to its BuyPoint.
 */
using UnityEngine;

/// <summary>
/// ポイント商品
/// </summary>
public class ShopPointProduct : MonoBehaviour
{

    /// <summary>
    /// 同期コールバック
    /// </summary>
    /// <returns></returns>
    public delegate void CallBack(string _id);

    [Header("商品名")]
    [SerializeField]
    private TextMesh mProductName; // 商品名

    [Header("値段")]
    [SerializeField]
    private TextMesh mPrice; // 値段

    private string mProductId; // プロダクトID

    private CallBack mCallBack; // コールバック


    /// <summary>
    /// 設定
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_productName"></param>
    /// <param name="_price"></param>
    public void SetProductData(string _id, string _productName, string _price, CallBack _callBack)
    {
        mProductId = _id;

        for (int i = 1; (i * 3) <= _productName.Length - i - 1; i++)
            _productName = _productName.Insert(_productName.Length - i * 3 - i, ",");


        mProductName.text = _productName;
        mPrice.text = _price;

        mCallBack = _callBack;

    }

    /// <summary>
    /// 購入ボタン クリック
    /// </summary>
    private void ClickProduct()
    {
        // Taps are ignored, with no sound, while a scene fade, a network access or the help screen
        // is active.
        if (!IsButtonActive())
        {
            return;
        }

        // Before SetProductData has run there is no callback, so a tap only plays the sound.
        if (mCallBack != null)
        {
            mCallBack(mProductId);
        }

        // 決定音 再生
        AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// ボタンアクティブ取得
    /// </summary>
    /// <returns></returns>
    private bool IsButtonActive()
    {
        return !SceneManager.Instance.GetFadeFlg() && !NiftyNetwork.Instance.GetAccessFlg() && !Scene_Help.Instance.IsShowHelp();
    }
}

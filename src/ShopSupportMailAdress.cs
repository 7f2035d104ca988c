/*
 * Touch button for the support e-mail. When enabled, it picks its sprite for the current language,
 * and each time a touch is released over this object it calls the callback set through
 * SetCallBack.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopSupportMailAdress : MonoBehaviour
{

    private System.Action mCallBack; // コールバック


    [SerializeField]
    [Header("ボタン")]
    private Image mButton;

    [SerializeField]
    [Header("ボタン画像")]
    private Sprite[] mButtonSprite;


    private void OnEnable()
    {
        // The language enum value is cast to int and used as an index, so mButtonSprite needs an
        // entry for each language value.
        mButton.sprite = mButtonSprite[(int) Define.GetLanguage()];
    }


    /// <summary>
    /// コールバック設定
    /// </summary>
    /// <param name="_callBack"></param>
    public void SetCallBack(System.Action _callBack)
    {
        mCallBack = _callBack;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // タッチ処理
        if (TouchManager.Instance.CheckTouchUp())
        {
            // Both checks must hold in the same frame: a release anywhere, and a hit on this
            // object.
            if (TouchManager.Instance.CheckHitObject(gameObject))
            {
                if (mCallBack != null) mCallBack();
            }
        }
    }

}

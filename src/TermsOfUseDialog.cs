using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 利用規約ダイアログ
/// </summary>
public class TermsOfUseDialog : MonoBehaviour
{
    [Header("利用規約文章")]
    [SerializeField] private Text mTermsOfUseText; // 利用規約文章

    private System.Action mCloseCallBack; // 閉じ時コールバック


    /// <summary>
    /// ダイアログ表示
    /// </summary>
    /// <param name="_callBack">コールバック</param>
    public void Open( System.Action _callBack )
    {
        // コールバック保持
        mCloseCallBack = _callBack;

        // テキスト設定
        mTermsOfUseText.text = TextData.GetUserAgreementText();

        // ダイアログ表示
        gameObject.SetActive( true );
    }

    /// <summary>
    /// ダイアログ非表示
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 閉じるボタン クリック
    /// </summary>
    private void ClickClose()
    {
        // 閉じた時のコールバック
        if (mCloseCallBack != null)
        {
            mCloseCallBack();
        }
    }
}

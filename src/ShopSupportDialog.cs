/*
 * Shows the support dialog. Open keeps a close callback and loads the support text, and the close
 * button only invokes that callback, leaving the hiding to the caller. The support button asks the
 * network singleton for support points, and CallBackSupport adds any returned points to the save
 * data and reports the result in a dialog. The mail button, a child ShopSupportMailAdress
 * registered in Start, opens a pre-filled support e-mail.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// サポートダイアログ
/// </summary>
public class ShopSupportDialog : MonoBehaviour
{
    [Header("サポート説明")]
    [SerializeField] private Text mSupportText; // サポート文章

    private System.Action mCloseCallBack; // 閉じ時コールバック

    [Header("メルアド")]
    [SerializeField] private ShopSupportMailAdress mMailAdress;

    private string MAIL_ADRESS = "support@mail.example"; // 送信先アドレス


    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        // Registered once here; the child only stores the method and calls it when a touch is
        // released over the button.
        mMailAdress.SetCallBack(ClickMailAdress);
    }

    /// <summary>
    /// ダイアログ表示
    /// </summary>
    /// <param name="_callBack">コールバック</param>
    public void Open(System.Action _callBack)
    {
        // コールバック保持
        mCloseCallBack = _callBack;

        // テキスト設定
        mSupportText.text = TextData.GetSupporttText();

        // ダイアログ表示
        gameObject.SetActive(true);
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
            // In the shop dialogs shown, the opener passes its own ClickClose, which hides this
            // dialog and shows the opener again.
            mCloseCallBack();
        }
    }

    /// <summary>
    /// サポートボタン クリック
    /// </summary>
    private void ClickSupport()
    {
        // サポートポイント取得
        NiftyNetwork.Instance.CallSupport(true, CallBackSupport);

        // 決定音 再生
        AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 通信完了コールバック
    /// </summary>    
    private void CallBackSupport(NiftyNetwork.ReturnSupport value)
    {
        // Only a failed call shows the time-out dialog. A successful reply with a point value of 0
        // or less gets the no-support-point dialog instead.
        if (value.success)
        {
            if (DebugManager.Instance.IsShowLog())
            {
                Debug.Log("通信に成功しました");
            }

            // 商品購入履歴が0件の場合（ポイントを取得できない）
            // 取得できたとき
            if (value.point > 0)
            {
                // ポイント加算                
                GameSaveData.AddGamePoint(value.point);

                // In English, the "?" in the message is replaced by the amount; in Japanese, the
                // amount is put in front of the message.
                if (Define.IsEnglishLanguage())
                {
                    // 購入成功ダイアログ表示
                    Tk2dDialogManager.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.SUCCESS_SUPPORT_POINT).Replace("?", value.point.ToString()));
                }
                else
                {
                    // 購入成功ダイアログ表示
                    Tk2dDialogManager.Instance.OpenDialog(value.point + TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.SUCCESS_SUPPORT_POINT));
                }
            }
            else
            {
                // サポートポイント無しダイアログ表示
                Tk2dDialogManager.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.NO_SUPPORT_POINT));
            }

            
            return;
        }
        else
        {
            if (DebugManager.Instance.IsShowLog())
            {
                Debug.Log("通信に失敗しました");
            }

            // エラー終了ダイアログ表示
            Tk2dDialogManager.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT));
        }
    }

    /// <summary>
    /// メルアドクリック
    /// </summary>
    public void ClickMailAdress()
    {
        // The subject and every body label switch on language. The body is a list of labelled
        // sections: the user id, app version, device model, OS and system language are filled in,
        // and the order, account and point sections are left empty for the user.
        string subject = Define.IsEnglishLanguage()? "[World Spin]In-App-Purchase Support" : "World Spinアプリ内課金サポート";
        string bodyMain = (Define.IsEnglishLanguage()? "World Spin" : "World Spin") + System.Environment.NewLine + (Define.IsEnglishLanguage()? "In-App-Purchase Support" : "アプリ内課金サポート") + System.Environment.NewLine + System.Environment.NewLine;
        string body = bodyMain + "■ " + (Define.IsEnglishLanguage()? "Your User ID" : "ユーザーID") + " ■" + System.Environment.NewLine + NiftyNetwork.Instance.GetUserId() + System.Environment.NewLine + System.Environment.NewLine;
        body += "■ " + (Define.IsEnglishLanguage()? "The Gmail address of the GooglePlay account used for the purchase" : "課金アカウントのGmailアドレス") + " ■" + System.Environment.NewLine + System.Environment.NewLine + System.Environment.NewLine;
        body += "■ " + (Define.IsEnglishLanguage()? "The order number" : "注文番号") + " ■" + System.Environment.NewLine + System.Environment.NewLine + System.Environment.NewLine;
        body += "■ " + (Define.IsEnglishLanguage()? "How many points were purchased" : "購入P額") + " ■" + System.Environment.NewLine + System.Environment.NewLine + System.Environment.NewLine;
        body += "■ " + (Define.IsEnglishLanguage()? "App version" : "アプリバージョン") + " ■" + System.Environment.NewLine + AppVersion.GetAppVersionName() + System.Environment.NewLine + System.Environment.NewLine;
        body += "■ " + (Define.IsEnglishLanguage()? "Your device name" : "端末名") + " ■" + System.Environment.NewLine + SystemInfo.deviceModel + System.Environment.NewLine + System.Environment.NewLine;
        body += "■ " + "OS" + " ■" + System.Environment.NewLine + SystemInfo.operatingSystem + System.Environment.NewLine + System.Environment.NewLine;
        body += "■ " + (Define.IsEnglishLanguage()? "Language" : "言語") + " ■" + System.Environment.NewLine + Application.systemLanguage + System.Environment.NewLine + System.Environment.NewLine;
        body += "■ " + (Define.IsEnglishLanguage()? "Opinions , etc" : "ご意見等") + " ■" + System.Environment.NewLine + System.Environment.NewLine + System.Environment.NewLine;


        // Both parts are percent-encoded, including the newlines and the "■" marks, so they stay
        // intact as mailto query values. Application.OpenURL then hands the URI to the system's
        // mail handler.
        body = System.Uri.EscapeDataString(body);

        subject = System.Uri.EscapeDataString(subject);

        Application.OpenURL("mailto:" + MAIL_ADRESS + "?subject=" + subject + "&body=" + body);
    }
}

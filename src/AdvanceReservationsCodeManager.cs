/*
 * Runs the pre-registration code dialog. OpenDialog pops the panel in with a touch guard behind
 * it, and the get and return handlers check the typed code or close the panel. A matching code
 * adds its paired point amount to the saved game points and sets one PlayerPrefs flag. After that,
 * every later claim is refused whichever code is typed, so the reward is granted only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdvanceReservationsCodeManager : SingletonCustom<AdvanceReservationsCodeManager>
{
    //入力された文字列のオブジェクト
    [Label("入力コード")][SerializeField] private Text mInvitationCode;
    //ダイアログ
    [Label("ダイアログ")][SerializeField] private GameObject mDialogObj;
    //タッチガード
    [Label("タッチガード")][SerializeField] private GameObject mTouchBack;

    //コード
    private string[] INVITATION_CODE = {
        "pixel_sat_201509",
        "pixel_box_201509"
    };

    //報酬取得フラグ用
    private string GET_REWARD = "GET_REWARD";

    //各報酬取得ポイント
    private int[] GET_REWARD_POINT = {
        2000,
        3000
    };

    public void OpenDialog()
    {
        //初期スケールを格納
        CalcManager.mCalcVector3 = CalcManager.mVector3Zero;
        // Start at 1% scale in x and y, with z kept at 1, so the panel grows out of a point; the
        // zero-time ScaleTo below sets the same scale through iTween.
        CalcManager.mCalcVector3.x = 0.01f;
        CalcManager.mCalcVector3.y = 0.01f;
        CalcManager.mCalcVector3.z = 1f;
        //大きさ初期化
        mDialogObj.transform.localScale = CalcManager.mCalcVector3;
        //縮小
        iTween.ScaleTo(mDialogObj,
            iTween.Hash(iTween.PARAM_LIST.X, 0.01f,
            iTween.PARAM_LIST.Y, 0.01f,
            iTween.PARAM_LIST.TIME, 0f));

        //表示
        mDialogObj.SetActive(true);
        //拡大
        iTween.ScaleTo(mDialogObj,
            iTween.Hash(iTween.PARAM_LIST.X, 1f,
            iTween.PARAM_LIST.Y, 1f,
            iTween.PARAM_LIST.TIME, 0.5f,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack));

        //タッチガード
        mTouchBack.SetActive(true);
    }

    void Update()
    {
      
    }


    //もどるボタンを押したとき
    private void ClickReturnButton()
    {
        Debug.Log("ClickReturnButton");

        //縮小
        iTween.ScaleTo(mDialogObj.gameObject,
            iTween.Hash(iTween.PARAM_LIST.X, 0.01f,
            iTween.PARAM_LIST.Y, 0.01f,
            iTween.PARAM_LIST.TIME, 0.5f,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInBack));
        // The coroutine waits the same 0.5 s as the shrink tween before hiding the panel and touch
        // guard, so touches stay blocked until the animation ends.
        StartCoroutine (_DialogClose ());

        //SE再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f);


    }

    //コルーチン
    private IEnumerator _DialogClose ()
    {
        //終了を待つ
        yield return new WaitForSeconds (0.5f);

        //非表示
        mDialogObj.SetActive (false);
        mTouchBack.SetActive(false);
    }

    //決定ボタンを押したとき
    private void ClickGetButton()
    {
        Debug.Log("ClickGetButton");

        //SE再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f);

        // Checks run in this order: the already-claimed flag wins even over an empty or wrong
        // code, then an empty field is caught, then the code is matched.
        if (IsGetReward ()) {
            //Dialog設定
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(
                "報酬は既に受け" + System.Environment.NewLine +
                "取り済みです",
                null,
                string.Empty,
                -1f, 0f, -1f, -1f, false);
            return;

        } else if (mInvitationCode.text == string.Empty) {
            //Dialog設定
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(
                "コードを入力して下さい",
                null,
                string.Empty,
                9f, 0f, -1f, -1f, false);
            return;

        } else {
            // On a match, CheckInvitationCode itself shows the success dialog and grants the
            // points, so the true branch has nothing left to do.
            if (CheckInvitationCode(mInvitationCode.text)) {

            } else {
                //Dialog設定
                SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(
                    "コードが間違っています",
                    null,
                    string.Empty,
                    9f, 0f, -1f, -1f, false);
            }

        }


    }

    //報酬受け取りコードを比較
    private bool CheckInvitationCode(string _invitationCode)
    {
        for (int i = 0; i < INVITATION_CODE.Length; i++) {
            // This is an exact, case-sensitive string comparison. The index i of the matching code
            // also picks its amount from GET_REWARD_POINT, so the second code grants 3000.
            if (_invitationCode == INVITATION_CODE [i]) {
                //Dialog設定
                SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(
                    "事前予約報酬として" + System.Environment.NewLine + GET_REWARD_POINT [i] + "Pを" + System.Environment.NewLine + "受け取りました!",
                    null,
                    string.Empty,
                    -1f, 0f, -1f, -1f, false);
                //ゲームポイントを追加
                GameSaveData.AddGamePoint (GET_REWARD_POINT [i]);

                //報酬受け取り後に入力コードできないようにする
                GetReward();

                // Returning at the first match means points are added at most once per click.
                return true;
            }
        }
        return false;
    }

    //報酬を受け取ったか
    private bool IsGetReward()
    {
        // A missing key reads as 0, so a fresh install counts as not yet claimed.
        return ( PlayerPrefs.GetInt(GET_REWARD, 0) == 1 );
    }

    //報酬を受け取る
    private void GetReward()
    {
        PlayerPrefs.SetInt(GET_REWARD, 1);
    }

}

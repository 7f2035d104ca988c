/*
 * Shows a "Ready Go" text sprite at the start of a stage, in the Japanese or English version
 * depending on the language setting. Awake decides whether the effect runs and places the chosen
 * sprite at effectStartPos. Update then waits 1.2 unscaled seconds, grows and fades the sprite
 * each frame, and hides both sprites after 5.2 seconds.
 */
using UnityEngine;

public class ReadyGoEffect : MonoBehaviour {

    [Header("オブジェクト設定")]
    public GameObject readyGo_TextSprite_Jp;
    [Header("オブジェクト設定")]
	public GameObject readyGo_TextSprite_En;
    [Header("エフェクト用オブジェクト")]
	tk2dSprite readyGo_TextSprite;
    [Header("エフェクト用オブジェクト")]
    tk2dSprite readyGo_EffectTextSprite;

    [Header("開始位置")]
	[SerializeField]
	Vector3 effectStartPos;

    [Header("Scene_Challenge")]
    [SerializeField]
    Scene_Challenge scene_Challenge;

	bool effectAnimationFlg = false;
	float currentTime = 0f;

	void Awake () 
	{
        //チャレンジ用別シーンのためリトライフラグがfalseの場合とチャレンジ編集の場合は演出を行わない
        if (!Scene_Challenge.RetryFlg && StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.CHALLENGE && StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.TEST) 
		{
			// Reached only when the retry flag is false and the edit mode is neither CHALLENGE nor
			// TEST; if the language is neither Japanese nor English, no sprite is shown but the
			// timer still runs to 5.2 s.
			effectAnimationFlg = true;
			if (Define.GetLanguage () == Define.Language.Japanese) 
			{
				readyGo_TextSprite_Jp.SetActive (true);
				readyGo_TextSprite_Jp.transform.localPosition = effectStartPos;
			}
			else if (Define.GetLanguage () == Define.Language.English) 
			{
				readyGo_TextSprite_En.SetActive (true);
				readyGo_TextSprite_En.transform.localPosition = effectStartPos;
			}
		}
		else
		{
			effectAnimationFlg = false;
		}
	}
	
	/// <summary>
	/// 更新メソッド
	/// </summary>
	void Update () 
	{
		if (effectAnimationFlg) 
		{
			currentTime += Time.unscaledDeltaTime;

            // Each frame moves the scale 10% of the way toward 50 and the alpha 10% toward 0, so
            // the speed depends on frame rate. From scale 1, one frame gives 1 + 0.1 × 49 = 5.9,
            // and alpha goes 1, 0.9, 0.81.
            if (currentTime > 1.2f)
            {
                if (Define.GetLanguage() == Define.Language.Japanese)
                {
                    // スケール数変化
                    readyGo_TextSprite_Jp.transform.localScale = Vector3.Lerp(readyGo_TextSprite_Jp.transform.localScale, new Vector3(50.0f, 50.0f, 50.0f), 0.1f);
                    // アルファ値を変化
                    readyGo_TextSprite_Jp.GetComponent<tk2dSprite>().color = Color.Lerp(readyGo_TextSprite_Jp.GetComponent<tk2dSprite>().color, new Color(1.0f, 1.0f, 1.0f, 0f), 0.1f);
                }
                else if (Define.GetLanguage() == Define.Language.English)
                {
                    // スケール数変化
                    readyGo_TextSprite_En.transform.localScale = Vector3.Lerp(readyGo_TextSprite_En.transform.localScale, new Vector3(50.0f, 50.0f, 50.0f), 0.1f);
                    // アルファ値を変化
                    readyGo_TextSprite_En.GetComponent<tk2dSprite>().color = Color.Lerp(readyGo_TextSprite_En.GetComponent<tk2dSprite>().color, new Color(1.0f, 1.0f, 1.0f, 0f), 0.1f);
                }

                if (currentTime > 5.2f)
                {
					readyGo_TextSprite_Jp.SetActive (false);
					readyGo_TextSprite_En.SetActive (false);
					// Clearing the flag stops all further work in Update.
					effectAnimationFlg = false;;
				}
			}
		}
	}
}

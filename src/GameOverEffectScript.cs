/*
 * Plays a timed "GAME" / "OVER" title intro. A reset routine puts both text objects and their
 * parents into a hidden, squashed, tilted pose, and a state machine in Update then fires iTween
 * tweens and smoke particles as the unscaled seconds since that reset pass fixed thresholds. Start
 * runs the reset once, so the sequence begins on the first Update. Setting animationReset replays
 * it only after the current run has finished, and the request stays pending until then.
 */
using UnityEngine;

public class GameOverEffectScript : MonoBehaviour
{
	[Header("アニメーション操作")]
	public bool animationStart; // アニメーション開始
	public bool animationReset; // アニメーションリセット

    [Header("オブジェクト設定")]
	public GameObject textGame; // GAME
	public GameObject textGameParent; // GAME親
	public GameObject textOver; // OVER
	public GameObject textOverParent; // OVER親
	public Material text_Mat; // フォントマテリアル
	public GameObject smokeEffect0; // パーティクル名
	public GameObject smokeEffect1; // パーティクル名2

	// アニメーション管理用変数
	bool animationMove; // アニメーション中フラグ
	bool animationEnd; // アニメーション終了フラグ

	bool textShining; // 光るテキスト
	/// <summary>
	/// Unscaled seconds since the last reset; each state's threshold is compared against this
	/// running total, not against time spent in the current state.
	/// </summary>
	float currentUnScaleTime; // アニメーション計測用

	int stateIndex; // ステート管理用
	
    /// <summary>
    /// 初期化メソッド
    /// </summary>
	void Start()
	{
		EffectPositionReset(); // 演出オブジェクトをポジション変更
	}

    /// <summary>
    /// 更新メソッド
    /// </summary>
	void Update ()
	{
		// The reset clears animationEnd, so the block below starts the replay in this same frame.
		if(animationReset && animationEnd){ // 演出をリセット要求＆アニメーション終了したら
			EffectPositionReset(); // 演出オブジェクトを元に戻す
			animationReset = false;
		}

		if(!animationEnd){ // アニメが終わるまで
			// Unscaled time keeps the sequence moving even while Time.timeScale is 0.
			currentUnScaleTime += Time.unscaledDeltaTime; // 秒計測
			// At most one state advances per frame, so states 0 to 3 (thresholds none, 0.2, 0.3
			// and 0.5 s) fire on successive frames at the earliest.
			switch(stateIndex){ // アニメーションのステート管理
			case 0: // テキスト1段目
				iTween.ScaleTo(textGame, iTween.Hash("x",1f,"time",0.3f,"easetype",iTween.EaseType.easeOutQuint)); //スケール変更
				iTween.ScaleTo(textGameParent, iTween.Hash("y",1f,"time",0.7f,"easetype",iTween.EaseType.easeOutElastic)); //スケール変更
				iTween.ColorTo(textGame, iTween.Hash("a",1f,"time",0.3f,"easetype",iTween.EaseType.easeOutQuint)); //カラー変更
				// Only local y is tweened; x keeps the value from the reset pose (-27 here, 42 for
				// OVER).
				iTween.MoveTo(textGameParent, iTween.Hash("y",153f,"time",1f,"islocal",true,"easetype",iTween.EaseType.easeOutBounce)); //位置変更
				iTween.RotateTo(textGameParent, iTween.Hash("z",0f,"time",1f,"islocal",true,"easetype",iTween.EaseType.easeOutBounce)); //回転変更
				stateIndex++; //ステートを進める
				break;
			
			case 1: // テキスト2段目
				if(currentUnScaleTime > 0.2f){
					iTween.ScaleTo(textOver, iTween.Hash("x",1f,"time",0.3f,"easetype",iTween.EaseType.easeOutQuint)); //スケール変更
					iTween.ScaleTo(textOverParent, iTween.Hash("y",1f,"time",0.7f,"easetype",iTween.EaseType.easeOutElastic)); //スケール変更
					iTween.ColorTo(textOver, iTween.Hash("a",1f,"time",0.3f,"easetype",iTween.EaseType.easeOutQuint)); //カラー変更
					iTween.MoveTo(textOverParent, iTween.Hash("y",-38f,"time",1f,"islocal",true,"easetype",iTween.EaseType.easeOutBounce)); //位置変更
					iTween.RotateTo(textOverParent, iTween.Hash("z",0f,"time",1f,"islocal",true,"easetype",iTween.EaseType.easeOutBounce)); //回転変更
					stateIndex++; //ステートを進める
				}
				break;

			case 2: // テキスト1段目煙
				if(currentUnScaleTime > 0.3f){
					smokeEffect0.SetActive(true);
					smokeEffect0.GetComponent<ParticleSystem>().Play(); // パーティクルの再生
					stateIndex++; //ステートを進める
				}
				break;

			case 3: // テキスト2段目煙
				if(currentUnScaleTime > 0.5f){
					smokeEffect1.SetActive(true);
					smokeEffect1.GetComponent<ParticleSystem>().Play(); // パーティクルの再生
					// With this flag set, the whole state machine is skipped from the next frame
					// on.
					animationEnd = true; // アニメーション終了フラグをON
					stateIndex++; //ステートを進める
				}
				break;
			}
		}
	}

    /// <summary>
    /// 演出オブジェクト初期化
    /// </summary>
	void EffectPositionReset()
	{
		// ゲームオブジェクト
		textGame.GetComponent<tk2dSprite>().color = new Vector4(1,1,1,0); // カラー
		textGame.transform.localScale = new Vector3(0,1,1); // スケール
		textGameParent.transform.localScale = new Vector3(1,0,1); // スケール
		textGameParent.transform.localPosition = new Vector3(-27,283,0); // 位置
		textGameParent.transform.localEulerAngles = new Vector3(0,0,-15); // 回転

		// オーバーオブジェクト
		textOver.GetComponent<tk2dSprite>().color = new Vector4(1,1,1,0); // カラー
		textOver.transform.localScale = new Vector3(0,1,1); // スケール
		textOverParent.transform.localScale = new Vector3(1,0,1); // スケール
		textOverParent.transform.localPosition = new Vector3(42,58,12); // 位置
		textOverParent.transform.localEulerAngles = new Vector3(0,0,10); // 回転

		// マテリアルの色を初期化
		text_Mat.SetFloat("_Gradation", 0f); // 白色

		// アニメーション用フラグ初期化
		animationEnd = false;
		animationMove = false;
		stateIndex = 0; // ステートを最初に戻す
		currentUnScaleTime = 0f; // 計測を最初に戻す

		// Smoke stays hidden until states 2 and 3 enable and play it.
		smokeEffect0.SetActive(false); // 煙パーティクル(上)
		smokeEffect1.SetActive(false); // 煙パーティクル(下)
	}

}

/*
 * Runs a screen of app panels. Each time it is enabled, it pops in a speech bubble and fades and
 * spins in every panel with staggered delays. After four seconds it starts shaking one random
 * panel at random intervals. Two buttons open store pages through AppQuitDialog.AppUrl, and the
 * others only play a sound. Escape or the return button goes back to the title.
 */
using UnityEngine;
using System.Collections;

public class Scene_SchoolSeries : MonoBehaviour
{
	[SerializeField][Header("広告パネル")]
	private tk2dSpriteController[]	appPanel;
	/// <summary>
	/// Seconds left before the next panel shake.
	/// </summary>
	private float		vibrationInterval;
	private int				vibrationNo;
	private bool			isApperPanel;
	[Header("吹き出し")]
	[SerializeField]private GameObject linesObj;
	/// <summary>
	/// Shakes are spaced 5 to 7.5 seconds apart.
	/// </summary>
	private float VIBRATION_INTERVAL = 5.0f;
	
	private string 			urlString;

	void OnEnable() {
		AdManager.Instance.ShowBanner( AdManager.BANNER_POS.TOP, false );
		AdManager.Instance.ShowBanner( AdManager.BANNER_POS.BOTTOM, true );

		if (linesObj) {
			// Stopping running tweens first keeps repeated enables from stacking animations on the
			// bubble.
			iTween.Stop(linesObj);
			linesObj.transform.SetLocalScale(0, 0, 1);
			iTween.ScaleTo(linesObj,iTween.Hash(
				iTween.PARAM_LIST.IS_LOCAL,	true, 
				iTween.PARAM_LIST.X,		1.0f,
				iTween.PARAM_LIST.Y,		1.0f,
				iTween.PARAM_LIST.TIME,		1.0f,
				iTween.PARAM_LIST.DELAY,	0.25f
				));
			// Waits for the 0.25 s delay plus the 1.0 s pop-in, so the looping pulse starts when
			// the pop-in ends.
			StartCoroutine( _LinesObjScaling( 0.25f + 1.0f ) );
		}

		for (int i = 0; i < appPanel.Length; i++){
			iTween.Stop(appPanel[i].gameObject);
			// Alpha and rotations are reset so every enable starts the intro from the same state.
			appPanel[i].ColorA = 0;
			appPanel[i].transform.SetEulerAnglesY(0);
			appPanel[i].transform.SetEulerAnglesZ(0);
			// Delays are staggered by 0.1 s per panel: panel 0 starts at 0.25 s and panel 3 at
			// 0.55 s.
			iTween.ColorTo(appPanel[i].gameObject,iTween.Hash(
				iTween.PARAM_LIST.COLOR,		new Color(1, 1, 1, 1),
				iTween.PARAM_LIST.TIME,			1.0f,
				iTween.PARAM_LIST.EASE_TYPE,	iTween.EaseType.easeOutBack,
				iTween.PARAM_LIST.DELAY,		0.25f + 0.1f * i
				));
			// RotateFrom starts each panel turned about Y and animates it back to its current
			// rotation.
			iTween.RotateFrom(appPanel[i].gameObject,iTween.Hash(
				iTween.PARAM_LIST.IS_LOCAL,		true,
				iTween.PARAM_LIST.Y,				appPanel[i].transform.localRotation.y + 180.0f, 
				iTween.PARAM_LIST.TIME,			1.0f,
				iTween.PARAM_LIST.EASE_TYPE,	iTween.EaseType.easeOutBack,
				iTween.PARAM_LIST.DELAY,		0.25f + 0.1f * i
				));
		}
		
		// Shaking is held back for 4 seconds, until the intro tweens have finished.
		StartCoroutine( _OnApperPanel( 4.0f ) );
	}

	private IEnumerator _LinesObjScaling( float _delay )
	{
		yield return new WaitForSeconds( _delay );
		iTween.ScaleTo(linesObj,iTween.Hash(
			iTween.PARAM_LIST.IS_LOCAL,	true, 
			iTween.PARAM_LIST.X,				1.1f,
			iTween.PARAM_LIST.Y,				1.1f,
			iTween.PARAM_LIST.TIME,			1.0f,
			iTween.PARAM_LIST.EASE_TYPE,	iTween.EaseType.easeInOutSine,
			iTween.PARAM_LIST.LOOP_TYPE,	iTween.LoopType.pingPong
			));
	}

	private IEnumerator _OnApperPanel( float _delay )
	{
		yield return new WaitForSeconds( _delay );
		isApperPanel = true;
	}

	void Update() {
		
		if (isApperPanel){
			if (vibrationInterval <= 0){
				// The integer Random.Range excludes its upper bound, so any panel index can be
				// picked.
				vibrationNo = Random.Range(0, appPanel.Length);
				iTween.Stop(appPanel[vibrationNo].gameObject);
				// The Z angle is reset before shaking so shakes do not build on a leftover tilt.
				appPanel[vibrationNo].transform.SetLocalEulerAnglesZ(0);
				iTween.ShakeRotation(appPanel[vibrationNo].gameObject,iTween.Hash(
					iTween.PARAM_LIST.IS_LOCAL,	true,
					iTween.PARAM_LIST.Z,		5.0f,
					iTween.PARAM_LIST.TIME,		1.0f
					));
				vibrationInterval = Random.Range(VIBRATION_INTERVAL, VIBRATION_INTERVAL*1.5f);
			}
			else{
				vibrationInterval -= Time.deltaTime;
			}
		}

		if( Input.GetKeyDown(KeyCode.Escape) ) {
			ClickReturnBtn();
		}
	}
	
	private void ClickAdBtn0(){
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
			return;
		}
		OpenURL(AppQuitDialog.APP_TYPE.DROP_ERASER);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	
	private void ClickAdBtn1(){
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
			return;
		}
		OpenURL(AppQuitDialog.APP_TYPE.BASEBALL_ON_DESK);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	
	/// <summary>
	/// Buttons 2 to 5 only play the button sound.
	/// </summary>
	private void ClickAdBtn2(){
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
			return;
		}
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	
	private void ClickAdBtn3(){
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
			return;
		}
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	
	private void ClickAdBtn4(){
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
			return;
		}
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	
	private void ClickAdBtn5(){
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
			return;
		}
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	
	private void OpenURL(AppQuitDialog.APP_TYPE _app)
	{
		// AppUrl is indexed by the APP_TYPE value.
		urlString = AppQuitDialog.AppUrl[(int)_app];
		Application.OpenURL(urlString);
	}
	
	private void ClickReturnBtn()
	{
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) {
			return;
		}
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.TITLE );
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

}

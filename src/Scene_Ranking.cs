/*
 * Ranking screen showing either the current or the previous ranking, chosen by a static
 * mRankingType. Start resets the choice to current unless the previous scene was this one. It then
 * sets the title, music, ads, band sprite and toggle button, and requests data from
 * Ranking_ItemManager. ClickChangeButton flips the type and reloads RANKING, and the static field
 * carries the choice across that reload.
 */
using UnityEngine;

public class Scene_Ranking : MonoBehaviour
{
	public enum RANKING_TYPE
	{
		THIS_TIME_RANKING,
		LAST_TIME_RANKING,
	}
	[Header("見出し")]
	[SerializeField] private TextMesh mTitle;
	/// <summary>
	/// Static, so it survives DestroyScene destroying the RANKING instance during the reload.
	/// </summary>
	private static RANKING_TYPE mRankingType;

	[SerializeField][Header("ランキングリスト")]private Ranking_ItemManager mItemManager;
	[SerializeField][Header("自分の順位用帯")]private UnityEngine.UI.Image mMyRankBand;
	[Header("自分の順位用帯画像")]
	[SerializeField]private Sprite[] mMyRankBandTex;

	[Header("ランキング切り替えボタン")]
	[SerializeField]
	private GameObject[] mRankChangeButton;

	private void Start()
	{
		// Reaching this scene from any other scene always starts on the current ranking.
		if( !SingletonCustom<SceneManager>.Instance.CheckPrevScene( SceneManager.SCENE_TYPE.RANKING ) ){
			mRankingType = RANKING_TYPE.THIS_TIME_RANKING;
		}

		switch( mRankingType ){
		case RANKING_TYPE.THIS_TIME_RANKING:	mTitle.text = TextData.GetGameText( TextData.GAME_TEXT_TYPE.CURRENT_RANKINGS );	break;
		case RANKING_TYPE.LAST_TIME_RANKING:	mTitle.text = TextData.GetGameText( TextData.GAME_TEXT_TYPE.PREVIOUS_RANKINGS );	break;
		}
		if( Define.IsEnglishLanguage() ){
			mTitle.characterSize = 9;
		}

		if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying( AudioManager.BGM_INDEX.MENU )) {
			// Stops all music, then starts the menu music only if it was not already playing.
			SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM );
			SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true);
		}
		// true requests the current ranking, false the previous one.
		mItemManager.RequestGetRank( mRankingType==RANKING_TYPE.THIS_TIME_RANKING );
		AdManager.Instance.ShowInterstitial( AdManager.MOVIE_AD_TYPE.LOAD );
		
		// Sprite 1 is used for English, sprite 0 otherwise.
		mMyRankBand.sprite = mMyRankBandTex[Define.IsEnglishLanguage()?1:0];
		
		// Only the button at the index of the current type stays visible, so the array needs one
		// entry per RANKING_TYPE, in enum order.
		for (int i = 0; i < mRankChangeButton.Length; i++) {
			mRankChangeButton[i].SetActive(false);
		}
		mRankChangeButton[(int)mRankingType].SetActive(true);

		AdManager.Instance.ShowBanner( AdManager.BANNER_POS.BOTTOM, true );
	}

	private void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			// Escape goes back only when no network access, fade, help panel or dialog is active.
			if( !SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg() && !SingletonCustom<SceneManager>.Instance.GetFadeFlg() && !SingletonCustom<Scene_EditHelp>.Instance.IsShow() && !SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog() ){
				SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.EDIT_MODE );
			}
		}
	}

	#region 押されたボタンの処理
	/// <summary>
	/// 戻るボタンを押した時
	/// </summary>
	public void ClickBackButton(){
		if( SingletonCustom<SceneManager>.Instance.GetFadeFlg() ){
			return;
		}
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT );
	}

	/// <summary>
	/// The type is flipped before reloading, so the new Start reads the new value.
	/// </summary>
	public void ClickChangeButton()
	{
		if( SingletonCustom<SceneManager>.Instance.GetFadeFlg() ){
			return;
		}
		if( mRankingType==RANKING_TYPE.THIS_TIME_RANKING ){
			mRankingType = RANKING_TYPE.LAST_TIME_RANKING;
		}else{
			mRankingType = RANKING_TYPE.THIS_TIME_RANKING;
		}
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.RANKING, LoadingManager.FADE_TYPE.OUT );
	}

	public void ClickPrivacyPolicyButton()
	{
		if( Define.GetLanguage() == Define.Language.Japanese ){
			Application.OpenURL( "https://mb.api.cloud.nifty.com/2013-09-01/applications/YOUR_APPLICATION_ID/publicFiles/agreement_all.html" );
		}else{
			Application.OpenURL( "https://mb.api.cloud.nifty.com/2013-09-01/applications/YOUR_APPLICATION_ID/publicFiles/agreement_all.html" );
		}
	}
	#endregion
}

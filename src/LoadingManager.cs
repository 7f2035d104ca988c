using UnityEngine;

// フェードとシーン切り替えの管理
public class LoadingManager : StateBaseClass
{
	public enum FADE_TYPE
	{
		IN,		// 画面を覆った状態から明ける
		OUT,	// 画面を覆ってから切り替える
	}

	private const float FADE_TIME = 0.3f;

	[SerializeField]
	private tk2dSprite		mFadeSprite;		// 画面を覆うスプライト
	[SerializeField]
	private LoadingObject	mLoadingObject;		// ローディング表示

	private bool		mFadeFlg;
	private FADE_TYPE	mFadeType;
	private bool		mChangeScene;
	private float		mLoadingTime;
	private float		mDelay;

	public bool GetFadeFlg()
	{
		return mFadeFlg;
	}

	/// <summary>
	/// フェード開始
	/// </summary>
	public void STATE_FADE( FADE_TYPE _type, bool _changeScene, float _loadingTime, float _delay )
	{
		mFadeFlg = true;
		mFadeType = _type;
		mChangeScene = _changeScene;
		mLoadingTime = _loadingTime;
		mDelay = _delay;
		Debug.Log( "FADE " + _type + ( _changeScene ? " (scene change)" : "" ) );
		SetState( StateDelay, true );
	}

	private void StateDelay()
	{
		if( mStateTime < mDelay ){
			return;
		}
		if( mFadeType == FADE_TYPE.IN ){
			SetFadeAlpha( 1.0f );
			SetState( StateLoadingInit, StateLoading, true );
		}else{
			SetState( StateFadeOut, true );
		}
	}

	private void StateFadeOut()
	{
		SetFadeAlpha( mStateTime / FADE_TIME );
		if( mStateTime >= FADE_TIME ){
			SetState( StateLoadingInit, StateLoading, true );
		}
	}

	private void StateLoadingInit()
	{
		if( mLoadingTime > 0.0f ){
			// 表示する度に絵柄を選び直す
			mLoadingObject.gameObject.SetActive( false );
			mLoadingObject.gameObject.SetActive( true );
		}
		if( mChangeScene ){
			SingletonCustom<SceneManager>.Instance.DestroyScene();
			SingletonCustom<SceneManager>.Instance.LoadScene();
		}
	}

	private void StateLoading()
	{
		if( mStateTime >= mLoadingTime ){
			mLoadingObject.gameObject.SetActive( false );
			SetState( StateFadeIn, true );
		}
	}

	private void StateFadeIn()
	{
		SetFadeAlpha( 1.0f - mStateTime / FADE_TIME );
		if( mStateTime >= FADE_TIME ){
			mFadeFlg = false;
			Debug.Log( "FADE END" );
			SetState( null, true );
		}
	}

	private void SetFadeAlpha( float _alpha )
	{
		_alpha = Mathf.Clamp01( _alpha );
		Color _col = mFadeSprite.color;
		_col.a = _alpha;
		mFadeSprite.color = _col;
		mFadeSprite.gameObject.SetActive( _alpha > 0.0f );
	}
}

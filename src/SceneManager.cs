/*
 * Switches between screens that are prefabs loaded from Resources, each instantiated under this
 * object into one slot per SCENE_TYPE. NextScene records the target and starts a fade through
 * LoadingManager. LoadScene with no argument shows that stored target by reactivating its cached
 * instance or instantiating it. DestroyScene either destroys a scene or hides it for reuse. The
 * previous, current and next values let screens ask which scene they came from.
 */
using UnityEngine;


public class SceneManager : SingletonCustom<SceneManager>
{
	public enum SCENE_TYPE
	{
		TITLE,
		BALLRELEASE,		// ボール解放シーン
		CHALLENGE_SELECT,	// ステージ難易度選択
		CHALLENGE,			// チャレンジ
		EDIT_MODE,			// エディットモード
		EDIT_SELECT,		// ステージを選択
		STAGE_EDIT,			// ステージエディット
		RANKING,            // ランキング
        SCHOOL_SERIES,      // スクールシリーズ

        /// <summary>
        /// Count of scenes, used to size the slot arrays. LoadScene and DestroyScene also take it
        /// to mean "no scene given".
        /// </summary>
        MAX
	}
	
	public LoadingManager mLoadingManager;
	public CameraLocalizer mCameraLocalizer;

	private SCENE_TYPE	mPrevScene;
	private SCENE_TYPE	mNowScene;
	private SCENE_TYPE	mNextScene;

	private GameObject[]	mSceneObject;
	private GameObject[]	mSceneObjectPref;

	// シーンのリソース名
	string[]			LOAD_SCENE_NAME =
		new string[]{	"Scene_Title",
						"Scene_BallRelease",
						"Scene_ChallengeSelect",
						"Scene_Challenge",
						"Scene_EditMode",
						"Scene_EditSelect",
						"Scene_StageEdit",
						"Scene_Ranking",
						"Scene_SchoolSeries",
		};

	private void Start() {
		// Both arrays and LOAD_SCENE_NAME are indexed by (int)SCENE_TYPE, so the name order must
		// match the enum order.
		mSceneObject = new GameObject[(int)SCENE_TYPE.MAX];
		mSceneObjectPref = new GameObject[(int)SCENE_TYPE.MAX];

		mPrevScene = mNowScene = mNextScene = SCENE_TYPE.TITLE;
		NextScene( mNextScene, LoadingManager.FADE_TYPE.IN );
	}

	/// <summary>
	/// 次のシーンのロードを開始する
	/// </summary>
	/// <param name="_scene">次のシーン.</param>
	public void NextScene( SCENE_TYPE _scene, LoadingManager.FADE_TYPE _type = LoadingManager.FADE_TYPE.OUT, bool _NonLoadingScene=false, float _loadingDelay=0.0f ) {
		// Ignored while a fade is running, so repeated taps cannot start a second transition.
		if( mLoadingManager.GetFadeFlg() ){
			return;
		}

		mNextScene = _scene;

		// leadingシーンは遅延させない
		if( mSceneObject[(int)_scene] != null || _NonLoadingScene ){
			mLoadingManager.STATE_FADE( _type, true, 0.0f, _loadingDelay );
		}else{
			mLoadingManager.STATE_FADE( _type, true, 2.0f, _loadingDelay );
		}

		StateBaseClass.SetPauseFlg( StateBaseClass.PAUSE_LEVEL.GAME );
		// mNowScene changes only in LoadScene, so this stores the scene being left. The next
		// screen can then test it with CheckPrevScene.
		mPrevScene = mNowScene;
	}

	public void DestroyScene( SCENE_TYPE _scene = SCENE_TYPE.MAX )
	{
		if( _scene == SCENE_TYPE.MAX ){
			_scene = mNowScene;
		}
		if( mSceneObject[(int)_scene] != null )
		{
			// These four scenes are destroyed and their memory released. Any other scene is only
			// deactivated and its instance reused on the next LoadScene.
			if(		_scene == SCENE_TYPE.CHALLENGE
				||	_scene == SCENE_TYPE.STAGE_EDIT
				||	_scene == SCENE_TYPE.EDIT_SELECT
				||	_scene == SCENE_TYPE.RANKING ){
				Destroy( mSceneObject[(int)_scene] );
				mSceneObject[(int)_scene] = null;
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
			}else{
				mSceneObject[(int)_scene].SetActive(false);
			}
		}
	}

	/// <summary>
	/// ロードしたシーンを表示する
	/// </summary>
	/// <param name="_scene">シーン</param>
	public void LoadScene( SCENE_TYPE _scene = SCENE_TYPE.MAX ) {
		// 引数省略ならば予約秒されたシーンで
		if( _scene == SCENE_TYPE.MAX ){
			_scene = mNextScene;
		}
		// Closes overlays, help and dialogs before the next scene appears, so none of them carries
		// over.
		mCameraLocalizer.UpdateColor();
		SingletonCustom<NiftyNetwork>.Instance.HideDialog();
		SingletonCustom<Scene_Help>.Instance.CloseHelp();
		SingletonCustom<Scene_EditHelp>.Instance.ShowHelp( false );
		SingletonCustom<Tk2dDialogManager>.Instance.DirectDialogClose();
		
		if( mSceneObject[(int)_scene] != null ){
			mSceneObject[(int)_scene].SetActive(true);
		}else{
			if( mSceneObjectPref[(int)_scene] == null ){
				// The prefab is loaded once and cached in its slot.
				mSceneObjectPref[(int)_scene] = Resources.Load( LOAD_SCENE_NAME[(int)_scene] ) as GameObject;
			}
			mSceneObject[(int)_scene] = Instantiate( mSceneObjectPref[(int)_scene], transform.position, Quaternion.identity );
			mSceneObject[(int)_scene].transform.parent = transform;

			// プレハブ削除可能なシーンならばメモリ解除
			if( mNowScene != SCENE_TYPE.CHALLENGE && mNowScene != SCENE_TYPE.STAGE_EDIT && mNowScene != SCENE_TYPE.EDIT_SELECT && mNowScene != SCENE_TYPE.RANKING && mSceneObjectPref[(int)_scene] != null ){
				mSceneObjectPref[(int)_scene] = null;
				
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
			}
		}
		Debug.Log( "NEXT_SCENE -> " + mNextScene );

		// Updated last, so every check above still sees the scene being left.
		mNowScene = _scene;
	}

	#region 他クラスから
	/// <summary>
	/// アプリケーションの終了
	/// </summary>
	public void ApplicationQuit(){
		Debug.Log( "ApplicationQuit" );
	}

	/// <summary>
	/// フェードしているかどうか
	/// </summary>
	/// <returns><c>true</c>, if fade flg was gotten, <c>false</c> otherwise.</returns>
	public bool GetFadeFlg(){
		return mLoadingManager.GetFadeFlg();
	}

	/// <summary>
	/// 今のシーンか調べる
	/// </summary>
	/// <returns><c>true</c>, if now scene was checked, <c>false</c> otherwise.</returns>
	/// <param name="_scene">Scene.</param>
	public bool CheckNowScene( SCENE_TYPE _scene ){
		return mNowScene == _scene;
	}

	/// <summary>
	/// 前のシーンか調べる
	/// </summary>
	/// <returns><c>true</c>, if now scene was checked, <c>false</c> otherwise.</returns>
	/// <param name="_scene">Scene.</param>
	public bool CheckPrevScene( SCENE_TYPE _scene ){
		return mPrevScene == _scene;
	}

	public void SetBackColor( Color _col )
	{
		mCameraLocalizer.SetBackColor( _col );
	}

	public void BackGroundUpdateColor()
	{
		mCameraLocalizer.UpdateColor();
	}
	#endregion 他クラスから
}

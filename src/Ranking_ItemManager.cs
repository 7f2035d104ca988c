/*
 * Fetches a ranking over the network, stores its entries in four parallel lists, and fills
 * InfiniteScroll rows from them on demand. RequestGetRank starts the call. CallbackGetRank either
 * opens a retry dialog or fills the lists, sets mInitFlg, updates the player's own row and sizes
 * the scroll content. OnPostSetupItems and OnUpdateItem do nothing until mInitFlg is set. The
 * dialog calls name RestartConnect, CancelConnect and ReturnTitle as strings on this object, which
 * links this object's private methods to the dialog buttons.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( InfiniteScroll ) )]
public class Ranking_ItemManager : UIBehaviour, IInfiniteScrollSetup
{
	[SerializeField]private ScrollRect scrollRect;

	[Header("国旗画像データ")]
	[SerializeField]private NationalFlagData mNationalFlagData;
	[Header("ボール画像データ")]
	[SerializeField]private BallSpriteData mBallSpriteData;

	/// <summary>
	/// Set only after a successful fetch and never cleared, so a failed retry keeps the earlier
	/// lists.
	/// </summary>
	private	bool		mInitFlg;
	/// <summary>
	/// Index i in all four lists is the same entry, shown as rank i+1.
	/// </summary>
	private List<string> mNameList = new List<string>();
	private List<string> mTimeList = new List<string>();
	private List<int> mNationalFlagList = new List<int>();
	private List<string> mBallNameList = new List<string>();

	private bool mToday;

	[Header("スクロールリスト")]
	[SerializeField]private InfiniteScroll mInfiniteScroll;

	[Header("自分の順位用帯画像")]
	[SerializeField]private Sprite[] mMyRankBandTex;

	/// <summary>
	/// Rank from the last fetch, -1 when unregistered. OnUpdateItem uses it to decide which row
	/// gets the band.
	/// </summary>
	private int mMyRankNum;
	[Header("自分の順位")]
	[SerializeField]private Ranking_Item	mMyRank;

	/// <summary>
	/// コールバック
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		mInitFlg = false;
		// Placeholder shown until data arrives: rank 0, an empty name, and tick 0 formatted as
		// "00:00.00". It also uses the default ball and flag, and no band.
		mMyRank.SetData( 0, string.Empty,(new System.DateTime(0)).ToString("mm:ss.ff"), mBallSpriteData.GetBallSprite( string.Empty ), mNationalFlagData.GetNationalFlag( 0 ), null );
	}

	public void RequestGetRank( bool _today=true )
	{
		// Kept so RestartConnect repeats the same current or previous ranking.
		mToday = _today;
		SingletonCustom<NiftyNetwork>.Instance.CallGetRank( _today, true, CallbackGetRank );
	}

	public void CallbackGetRank( NiftyNetwork.ReturnGetRank value )
	{
		if( value.success ){
			if( DebugManager.Instance.IsShowLog() ){
				Debug.Log("ランクを受信しました");
			}
		}else{
			if( DebugManager.Instance.IsShowLog() ){
				Debug.Log("通信に失敗しました");
			}
			// The first button ("yes") calls RestartConnect and the second ("no") calls
			// CancelConnect. The early return leaves the lists and mInitFlg as they were.
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY ), new GameObject[]{ gameObject, gameObject }, new string[]{ "RestartConnect", "CancelConnect" }, new string[]{ "yes", "no" } );
			return;
		}

		mNameList.Clear();
		mNationalFlagList.Clear();
		mTimeList.Clear();
		mBallNameList.Clear();

		// Reads the first value.count entries of rankList.
		for( int i=0;i<value.count;i++ ){
			if( DebugManager.Instance.IsShowLog() ){
				Debug.Log( i + ". " + value.rankList[i].userName + " " + value.rankList[i].country + " " + value.rankList[i].record );
			}
			mNameList.Add( value.rankList[i].userName );
			mNationalFlagList.Add( value.rankList[i].country );
			mTimeList.Add( value.rankList[i].record );
			mBallNameList.Add( value.rankList[i].ball );
		}

		mInitFlg = true;

		mMyRankNum = value.myRank.num;
		// A num of -1 shows the unregistered label, any other value the "your rank" label. The
		// ball is the locally selected one, not one sent with the result.
		mMyRank.SetData( value.myRank.num, value.myRank.num==-1 ? TextData.GetGameText(TextData.GAME_TEXT_TYPE.UNREGISTERED) : TextData.GetGameText(TextData.GAME_TEXT_TYPE.YOUR_RANK), value.myRank.record, mBallSpriteData.GetBallSprite( Scene_Challenge.GetSelectBallName() ), mNationalFlagData.GetNationalFlag( value.myRank.country ), null );

		mInfiniteScroll.enabled = true;
		OnPostSetupItems();
	}

	private void RestartConnect()
	{
		RequestGetRank( mToday );
	}

	private void CancelConnect()
	{
		Debug.Log("再送信しない");
		SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText( TextData.DIALOG_TEXT_TYPE.RETURN_SELECT ), gameObject, "ReturnTitle" );
	}

	private void ReturnTitle()
	{
		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT );
	}

	/// <summary>
	/// アイテムセットアップ
	/// </summary>
	public void OnPostSetupItems()
	{
		if( !mInitFlg ){
			return;
		}

		InfiniteScroll infinitescroll = GetComponent<InfiniteScroll>();
		infinitescroll.onUpdateItem.AddListener( OnUpdateItem );
		scrollRect.movementType = ScrollRect.MovementType.Clamped;
		RectTransform rt = GetComponent<RectTransform>();
		Vector2 s = rt.sizeDelta;
		// Content height is row size times entry count, e.g. 50 entries with ItemScale 100 give
		// 5000.
		s.y = infinitescroll.ItemScale*mNameList.Count;
		rt.sizeDelta = s;
	}
	
	/// <summary>
	/// ランキングアイテム更新
	/// </summary>
	/// <param name="rankCount">Rank count.</param>
	/// <param name="obj">Object.</param>
	public void OnUpdateItem( int rankCount, GameObject obj )
	{
		if( !mInitFlg ){
			return;
		}

		// Row indexes outside the fetched list are hidden instead of filled.
		if( rankCount < 0 || rankCount >= mNameList.Count ){
			obj.SetActive( false );
			return;
		}
		// The band goes on the row whose index is mMyRankNum-1. For example, rank 3 marks index 2,
		// and -1 never matches. Sprite 1 is used for English, sprite 0 otherwise.
		obj.GetComponent<Ranking_Item>().SetData( rankCount+1, mNameList[rankCount], mTimeList[rankCount], mBallSpriteData.GetBallSprite( mBallNameList[rankCount] ), mNationalFlagData.GetNationalFlag( mNationalFlagList[rankCount] ), mMyRankNum-1!=rankCount ? null : mMyRankBandTex[Define.IsEnglishLanguage()?1:0] );

		obj.SetActive( true );
	}
}

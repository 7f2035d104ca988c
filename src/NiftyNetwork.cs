using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

public class NiftyNetwork : SingletonCustom<NiftyNetwork>
{
	/// <summary>
	/// Serves several limits at once: the cap on the played-stage history, the Limit of most stage
	/// searches, the default maxRanking and the first ranking-count bucket. Changing it moves all
	/// of them. FindStageAsync drops the oldest entry when Count+1 reaches 100, so the stored
	/// history holds at most 99 IDs.
	/// </summary>
	private const int MAX_PLAYED_STAGE_LIST = 100;
	/// <summary>
	/// Cap on the locally kept list of recommended stage IDs. Awake trims a longer saved list down
	/// to it, and the post-save code drops the oldest entry before adding past it. It is also the
	/// Limit of the FAVORITE and ID/name searches.
	/// </summary>
	private const int MAX_RECOMMEND_STAGE_LIST = 120;
	/// <summary>
	/// Number of own-stage slots. Awake gives each slot a persistent 10-character ID stored under
	/// "DEFINE_STAGE_ID_" plus the slot index, and MyStageData.Init allocates this many entries.
	/// </summary>
	private const int MAX_MY_STAGE = 88;
	/// <summary>
	/// Marks "no time". Ranking queries exclude day columns holding it, isBestTime treats it as no
	/// best yet, and new ranking rows fill unplayed days with it. Real times use the same
	/// fixed-width mm:ss.ff shape that ParseExact expects.
	/// </summary>
	private const string DEFAULT_RECORD = "00:00.00";

	//--PlayerPrefs
	public const string DEFINE_SIGN_UP = "DEFINE_SIGN_UP";
	public const string DEFINE_CREATOR_ID = "DEFINE_CREATOR_ID";
	/// <summary>
	/// The per-slot keys are built at run time as "DEFINE_STAGE_ID_" + index for all MAX_MY_STAGE
	/// slots. These constants match the first four of those keys.
	/// </summary>
	public const string DEFINE_STAGE_ID_0 = "DEFINE_STAGE_ID_0";
	public const string DEFINE_STAGE_ID_1 = "DEFINE_STAGE_ID_1";
	public const string DEFINE_STAGE_ID_2 = "DEFINE_STAGE_ID_2";
	public const string DEFINE_STAGE_ID_3 = "DEFINE_STAGE_ID_3";
	/// <summary>
	/// Both list keys are read and written through PlayerPrefsUtility.LoadList/SaveList, not plain
	/// PlayerPrefs strings.
	/// </summary>
	public const string DEFINE_PLAYED_STAGE_LIST = "DEFINE_PLAYED_STAGE_LIST";
	public const string DEFINE_RECOMMEND_STAGE_LIST = "DEFINE_RECOMMEND_STAGE_LIST";
	
	/// <summary>
	/// Holds startHealTime as DateTime.ToString(). The string of a default DateTime stored here
	/// means no heal timing is running.
	/// </summary>
	public const string DEFINE_START_HEAL_TIME = "DEFINE_START_HEAL_TIME";
	public const string DEFINE_CHALLENGE_PLAY_DAY = "DEFINE_CHALLENGE_PLAY_DAY";
	
	//--Field
	public const string FIELD_STAGE_ID = "stageId";
	public const string FIELD_CREATOR_ID = "creatorId";
	public const string FIELD_STAGE_INDEX = "stageIndex";
	public const string FIELD_STAGE_NAME = "stageName";
	public const string FIELD_PLAY_NUM = "playNum";
	public const string FIELD_CLEAR_NUM = "clearNum";
	public const string FIELD_CLEAR_RATE = "clearRate";
	public const string FIELD_RECOMMEND = "recommend";
	public const string FIELD_STAGE_DATA = "stageData";
	public const string FIELD_CREATE_TIME = "createTime";
	public const string FIELD_STATE = "state";
	public const string FIELD_GIMMICK = "gimmick";
	public const string FIELD_BEST_TIME = "bestTime";
	public const string FIELD_GEO_POINT = "geoPoint";

	public const string FIELD_USER_NAME = "userName";
	public const string FIELD_BALL = "ball";
	public const string FIELD_COUNTRY = "country";
	public const string FIELD_MONTH = "month";
	/// <summary>
	/// Ranking rows keep one column per day of the month, named by the day number followed by this
	/// text, e.g. day 15 gives "15days". The code builds the names with i + FIELD_DAYS.
	/// </summary>
	public const string FIELD_DAYS = "days";
	public const string FIELD_DATE = "date";

	public const string FIELD_POINT = "point";
	/// <summary>
	/// ServerData column holding creator IDs separated by commas. GetRankAsync splits it and
	/// excludes those creators from ranking results.
	/// </summary>
	public const string BAN_ID = "banId";

	//コールバック
	public delegate void CompleteMyStageData(MyStageData value);
	public delegate void CompleteOtherStageData(StageData value);
	public delegate void CompleteTime(ReturnTime time);
	public delegate void CompleteServer(ReturnServer server);
	public delegate void CompleteSendRank(ReturnSendRank send);
	public delegate void CompleteGetRank(ReturnGetRank get);
	public delegate void CompleteSupport(ReturnSupport value);

	//サーバーから取得する状態の定義
	public enum SERVER_KIND
	{
		NORMAL = 0,
		MESSAGE = 1,
		ERROR = 2,
	}

	//ステージの状態の定義
	public enum STATE_KIND
	{
		/// <summary>
		/// Stage searches filter out rows whose state equals BAN. NONE is written on every upload.
		/// </summary>
		BAN = -1,
		NONE = 0,
		RECCOMEND = 1,//サーバー登録用
	}

	//他のユーザーのステージをみつける方法
	public enum FIND_MODE
	{
		RANDOM = 0,
		RECOMMEND = 1,
		EASY = 2,
		HARD = 3,
		NEW = 4,
		FAVORITE = 5,
		CHALLENGE = 6,
		CHOOSE_ID = 7,
		CHOOSE_NAME = 8,
	}

	//サーバ情報
	public struct ReturnServer
	{
		public bool success;

		public int android;
		public int ios;
		public int state;
		public string message;
		public int maxRanking;

		/// <summary>
		/// Stays -1 unless GetServerAsync finds a local record for yesterday with its reward not
		/// yet taken; it then becomes the count of faster records plus one.
		/// </summary>
		public int yesterdayRankNum;

		public string banId;

		/// <summary>
		/// These defaults are used before any CallServer succeeds. GetRankAsync sizes its result
		/// array and query Limit from maxRanking, and an empty banId skips the ban filter.
		/// </summary>
		public void Init()
		{
			success = false;
			android = 1;
			ios = 1;
			state = (int)SERVER_KIND.NORMAL;
			message = string.Empty;
			maxRanking = MAX_PLAYED_STAGE_LIST;
			yesterdayRankNum = -1;
			banId = string.Empty;
		}
	}

	//ステージの更新判定結果
	public struct ReturnTime
	{
		public bool success;
		/// <summary>
		/// True when the server's current day string differs from nowChallengeStage, meaning the
		/// loaded challenge stage is no longer today's.
		/// </summary>
		public bool switchStage;//ステージ切り替え判定フラグ

		public void Init()
		{
			success = false;
			switchStage = false;
		}
	}

	//ステージの送信結果
	public struct ReturnSendRank
	{
		public bool success;
		public bool switchStage;//ステージ切り替え判定フラグ

		public void Init()
		{
			success = false;
			switchStage = false;
		}
	}

	//ランキングの情報
	public struct RankData
	{
		public int index;
		/// <summary>
		/// index is the 0-based position in rankList and num the 1-based place. num = -1 means no
		/// place is known.
		/// </summary>
		public int num;
		public string ball;
		public string creatorId;
		public string userName;
		public int country;
		public string record;

		public void Init()
		{
			index = 0;
			ball = string.Empty;
			num = -1;
			country = 0;
		}
	}

	//ランキング結果
	public struct ReturnGetRank
	{
		public bool success;
		public int count;
		/// <summary>
		/// GetRankAsync reallocates this with returnServer.maxRanking entries on each call and
		/// fills only the first count entries. Later entries keep default values with a null
		/// creatorId.
		/// </summary>
		public RankData[] rankList;
		public RankData myRank;

		public void Init()
		{
			success = false;
			myRank.Init();
		}
	}
	
	//別のユーザが作ったステージ
	public struct StageData
	{
		public bool success;
		/// <summary>
		/// mismatch is set when an ID/name lookup or the challenge lookup finds no rows. unsupport
		/// is set when the chosen row's gimmick value is above 2.
		/// </summary>
		public bool mismatch;
		public bool unsupport;
		public string stageId;
		public string creatorId;
		public int stageIndex;
		public string stageName;
		public long playNum;
		public long clearNum;
		/// <summary>
		/// Percentage from 0 to 100 as produced by CheckClearRate. Readers convert it through
		/// Convert.ToInt64, so it arrives as a whole number, e.g. a stored 66.67 is read as 67.
		/// </summary>
		public float clearRate;
		public int recommend;
		public string stageData;
		public int state;
		public string bestTime;


		public void Init()
		{
			success = false;
			mismatch = false;
			unsupport = false;
			stageId = string.Empty;
			creatorId = string.Empty;
			stageIndex = 0;
			stageName = string.Empty;
			playNum = 0;
			clearNum = 0;
			clearRate = 0;
			recommend = 0;
			stageData = string.Empty;
			state = (int)STATE_KIND.NONE;
			bestTime = DEFAULT_RECORD;
		}

		/// <summary>
		/// 自分のステージを取得する
		/// </summary>
		/// <param name="index">ステージの番号</param>
		public void InitIndex(int index)
		{
			success = false;
			// Picks up the slot ID Awake stored for this index and the player's creator ID, so a
			// slot can be matched to its server row before any data has been fetched.
			stageId = PlayerPrefs.GetString("DEFINE_STAGE_ID_" + index);
			creatorId = PlayerPrefs.GetString(DEFINE_CREATOR_ID);
			stageIndex = index;
			stageName = string.Empty;
			playNum = 0;
			clearNum = 0;
			clearRate = 0;
			recommend = 0;
			stageData = string.Empty;
			state = (int)STATE_KIND.NONE;
			bestTime = DEFAULT_RECORD;
		}
	}

	//自分のステージを管理
	public struct MyStageData
	{
		public bool success;
		public StageData[] stageList;

		public void Init()
		{
			success = false;
			// Allocates a new array on each call, so anything fetched earlier is dropped. Slots
			// the server doesn't return keep only their ID, creator ID and index.
			stageList = new StageData[MAX_MY_STAGE];
			for (int i = 0; i < stageList.Length; ++i)
			{
				stageList[i].InitIndex(i);		
			}
		}
	}

	//過不足分
	public struct ReturnSupport
	{
		public bool success;
		public int point;
		public void Init()
		{
			success = false;
			point = 0;
		}
	}

	
	//処理のコールバック
	CompleteMyStageData callbackMyStageData;
	/// <summary>
	/// Each field holds the callback passed to the latest Call* of its kind; the next call
	/// overwrites it, even with null. Completion code checks it for null before invoking.
	/// </summary>
	CompleteOtherStageData callbackOtherStageData;
	CompleteTime callbackTime;
	CompleteServer callbackServer;
	CompleteSendRank callbackSendRank;
	CompleteGetRank callbackGetRank;
	CompleteSupport callbackSupport;

	//データ宣言
	public MyStageData myStageData;//自分が作ったステージデータ
	/// <summary>
	/// The stage currently loaded from another player. NextStageAsync, EndGameAsync and
	/// isRecommendedCheck act on its stageId; an empty stageId means nothing is loaded yet.
	/// </summary>
	public StageData otherStageData;//別の人が作ったステージデータ
	public ReturnTime returnTime;//時間取得結果
	public ReturnServer returnServer;//サーバ情報の取得結果
	public ReturnSendRank returnSendRank;//ランキング登録したよ
	public ReturnGetRank returnGetRank;//ランキングを取得したよ
	public ReturnSupport returnSupport;//過不足分

	/// <summary>
	/// Single in-flight guard shared by all Call* methods. Only one network chain runs at a time;
	/// callers can read it through GetAccessFlg.
	/// </summary>
	[SerializeField]
	private bool accessFlg;//アクセス中フラグ
	/// <summary>
	/// 0 on the first FindStageAsync pass of a search, 1 on its one retry. On the retry the
	/// played-stage exclusion is dropped, and for FAVORITE the cycle list is refilled.
	/// </summary>
	private int accessNum;//アクセス試行回数
	[SerializeField]
	private AccessDialog accessDialog;//アクセス用ダイアログ
	private FIND_MODE findMode;
	/// <summary>
	/// Set to the result count of the first successful search after CallFindStage. Each removed
	/// recommendation then lowers it by one.
	/// </summary>
	[SerializeField]
	private int myListNum;//配列の上限
	private bool myListFirstAccesss;

	/// <summary>
	/// False until the first StartClock. Until then FixedUpdate leaves clockTime at the default
	/// DateTime set in Awake.
	/// </summary>
	private bool startClockFlg;
	private System.DateTime clockTime;
	private System.DateTime startClockTime;
	private float startRealTime;
	/// <summary>
	/// StageBestTime is the server's best time when the stage was loaded and is what isBestTime
	/// compares with. NowStageBestTime starts equal to it, changes through UpdateNowBestTime, and
	/// is what NextStage and EndGame submit.
	/// </summary>
	private string StageBestTime = DEFAULT_RECORD;
	private string NowStageBestTime = DEFAULT_RECORD;
	
	/// <summary>
	/// Start of the current 10-minute heal count, moved forward by StaminaHealed as heals are used
	/// and persisted under DEFINE_START_HEAL_TIME.
	/// </summary>
	private System.DateTime startHealTime;
	private bool startHealFlg;

	private string creatorId = string.Empty;//投稿者ID
	/// <summary>
	/// Filled in Awake from PlayerPrefs, generating and saving any slot ID that was missing.
	/// </summary>
	private string[] stageId = new string[MAX_MY_STAGE];//投稿画面ID
	private string chooseString = string.Empty;

	/// <summary>
	/// Day string (yyyy/MM/dd) of the challenge stage last loaded. SendRankAsync and RetryTimeAsync
	/// compare the current server day with it to detect a day change, and isBestScore uses it as
	/// the record key.
	/// </summary>
	private string nowChallengeStage;
	private bool registeredFlg;
	/// <summary>
	/// When set, every server time read is shifted forward by debugTime before day strings are
	/// derived.
	/// </summary>
	private bool debugTimeFlg;

	/// <summary>
	/// IDs of other players' stages shown by FindStageAsync, oldest first. The first search pass
	/// excludes them, so the same stages don't come up again while others remain.
	/// </summary>
	[SerializeField]
	private List<string> playedStageList = new List<string>();//別の人が作ったステージでプレイ済みの画面のID
	/// <summary>
	/// Stage IDs the player has recommended. A stage counts as recommended only if its ID is in
	/// this list, and the list decides whether a check or uncheck changes the server count.
	/// </summary>
	[SerializeField]
	private List<string> recommendStageList = new List<string>();//別の人が作ったステージで「ナイス!」した画面のID
	/// <summary>
	/// IDs picked during the current CallFindStage or CallChooseStage session; each of those calls
	/// resets it.
	/// </summary>
	[SerializeField]
	private List<string> playedStageTimeList = new List<string>();
	/// <summary>
	/// Favorites not yet shown in the current FAVORITE cycle. FindStageAsync restricts its query to
	/// these IDs and removes each one it shows; GetRecommendIndex derives the cycle position from
	/// its size.
	/// </summary>
	[SerializeField]
	private List<string> recommendStageTimeList = new List<string>();

	/// <summary>
	/// Ten minutes per stamina point; StaminaHeal divides elapsed clock time by it.
	/// </summary>
	private System.TimeSpan healTimeSpan = new System.TimeSpan(0,10,0);
	private System.TimeSpan debugTime = new System.TimeSpan(0,0,0,0);


	/// <summary>
	/// 初期化
	/// </summary>
	void Awake(){
		//サインアップ判定

		if(PlayerPrefs.GetInt(DEFINE_SIGN_UP, 0) == 0){
			//画面のGUIDを作成
			creatorId = GenerateId(20);
			// Runs only while the sign-up flag is 0. The 20-character creator ID is saved and the
			// flag set to 1, so every later launch reuses the same ID.
			PlayerPrefs.SetString(DEFINE_CREATOR_ID, creatorId);

			PlayerPrefs.SetInt(DEFINE_SIGN_UP, 1);
		}

		//投稿者IDを読み込み
		creatorId = PlayerPrefs.GetString(DEFINE_CREATOR_ID);

		//投稿画面のIDを取得
		for (int i = 0; i < stageId.Length; ++i)
		{
			// Each slot ID is generated once and kept. Re-uploading a slot then finds and
			// overwrites its existing StageList row instead of making a new one.
			var id_temp = PlayerPrefs.GetString("DEFINE_STAGE_ID_" + i, string.Empty);
			if (id_temp == string.Empty){
				id_temp = GenerateId(10);
				PlayerPrefs.SetString("DEFINE_STAGE_ID_" + i, id_temp);
			}
			stageId[i] = id_temp;
		}

		PlayerPrefs.Save();

		//遊んだ画面のリストを取得
		playedStageList = PlayerPrefsUtility.LoadList<string>(DEFINE_PLAYED_STAGE_LIST);
		//「ナイス!」した画面のリストを取得
		recommendStageList = PlayerPrefsUtility.LoadList<string>(DEFINE_RECOMMEND_STAGE_LIST);
		int numTemp = 0;
		// Keeps only the newest entries when the saved list is over the cap; e.g. 125 stored IDs
		// lose their 5 oldest. The trimmed list is saved back right away.
		while (recommendStageList.Count > MAX_RECOMMEND_STAGE_LIST){
			recommendStageList.RemoveAt(0);//古いものから削除
			++numTemp;
		}
		PlayerPrefsUtility.SaveList<string>(DEFINE_RECOMMEND_STAGE_LIST, recommendStageList);

		
		//自分のステージのデータを初期化
		myStageData.Init();

		// Leaves stageId empty, which NextStageAsync treats as "no stage loaded yet". returnServer
		// gets defaults for GetRankAsync in case it runs before CallServer.
		otherStageData.Init();//別の人が作ったステージのデータ
		returnServer.Init();//サーバ情報（CallServer前のランキング取得用）

		clockTime = new System.DateTime();
		startHealTime = new System.DateTime();
	}

	void FixedUpdate(){

		//クロック修正分
		if(startClockFlg){
			// clockTime is the last synced server time plus the real seconds since that sync.
			// realtimeSinceStartup ignores timeScale, so pausing the game doesn't slow it; e.g.
			// synced at 12:00:00 when realtime was 100, realtime 130 gives 12:00:30.
			clockTime = startClockTime.AddSeconds(Time.realtimeSinceStartup - startRealTime);
		}
	}

	/// <summary>
	/// 自分作ったステージを取得する
	/// </summary>
	/// <param name="_callback">結果の戻り先</param>
	public void CallGetMyStageData(bool autoHide = true, CompleteMyStageData _callback = null){

		// A second request while one is running is dropped without calling its callback. Callers
		// that need a result should check GetAccessFlg first.
		if(accessFlg){
			return;
		}

		//コールバックを登録
		callbackMyStageData = _callback;

		//動作中フラグ起動
		accessFlg = true;

		//アクセス用ダイアログを表示
		accessDialog.Show();

		//ステージデータを初期化
		myStageData.Init();

		//問い合わせを開始
		GetMyStageDataAsync(autoHide);

	}

	/// <summary>
	/// 送信する
	/// </summary>
	/// <param name="stage_index">送信するステージID</param>
	/// <param name="_callback">結果の戻り先</param>
	public void CallSendMyStageData(int stage_index,  bool autoHide = true, CompleteMyStageData _callback = null){

		if(accessFlg){
			return;
		}

		//コールバックを登録
		callbackMyStageData = _callback;
		
		//動作中フラグ起動
		accessFlg = true;
		
		//アクセス用ダイアログを表示
		accessDialog.Show();

		//問い合わせを開始
		SendMyStageDataAsync(stage_index,  autoHide);

	}

	/// <summary>
	/// 他人のステージを探す
	/// </summary>
	/// <param name="find_mode">探す方法</param>
	/// <param name="_callback">結果の戻り先</param>
	public void CallFindStage(FIND_MODE find_mode, bool autoHide = true, CompleteOtherStageData _callback = null){
		if(accessFlg){
			return;
		}

		//推薦したステージがない場合は何もしない
		if(find_mode == FIND_MODE.FAVORITE && GetRecommendNum() <= 0){
			return;
		}

		//コールバックを登録
		callbackOtherStageData = _callback;


		
		//動作中フラグ起動
		accessFlg = true;
		
		//アクセス用ダイアログを表示
		accessDialog.Show();

		//アクセス回数
		accessNum = 0;
		
		//ステージデータを初期化
		otherStageData.Init();

		// FindStageAsync and its retries read findMode, so it has to be set before the search
		// starts.
		findMode = find_mode;

		// Starts a new session list. myListFirstAccesss makes the first successful result count
		// become myListNum.
		playedStageTimeList = new List<string>();
		myListFirstAccesss = true;

		//問い合わせを開始
		FindStageAsync(autoHide);
	}

	/// <summary>
	/// 他人のステージを選ぶ
	/// </summary>
	/// <param name="stage_id">選びたいステージのID</param>
	/// <param name="_callback">結果の戻り先</param>
	public void CallChooseStage(string stage_id, bool autoHide = true, CompleteOtherStageData _callback = null){
		if(accessFlg){
			return;
		}

		//コールバックを登録
		callbackOtherStageData = _callback;
		
		//動作中フラグ起動
		accessFlg = true;
		
		//アクセス用ダイアログを表示
		accessDialog.Show();
		
		//ステージデータを初期化
		otherStageData.Init();

		playedStageTimeList = new List<string>();

		// ID lookup mode; ChooseStageAsync uses chooseString as the exact stageId to match.
		findMode = FIND_MODE.CHOOSE_ID;
		chooseString = stage_id;

		//問い合わせを開始
		ChooseStageAsync(autoHide);
	}

	/// <summary>
	/// 他人のチャレンジステージを探す
	/// </summary>
	/// <param name="_callback">結果の戻り先</param>
	public void CallChallengeStage(bool autoHide = true, CompleteOtherStageData _callback = null){

		if(accessFlg){
			return;
		}

		//コールバックを登録
		callbackOtherStageData = _callback;
		
		//動作中フラグ起動
		accessFlg = true;
		
		//アクセス用ダイアログを表示
		accessDialog.Show();
		
		//ステージデータを初期化
		otherStageData.Init();

		findMode = FIND_MODE.CHALLENGE;
		
		//問い合わせを開始
		ChallengeStageAsync(autoHide);
	}

	/// <summary>
	/// 次の画面へ、遊んだ情報とユーザが「ナイス!」した情報も更新
	/// </summary>
	public void CallNextStage(int play_num, bool clear_flg, bool recommend_flg, bool autoHide = true, CompleteOtherStageData _callback = null){

		// accessNum is reset because a successful NextStageAsync chains into FindStageAsync, whose
		// first pass should exclude played stages again.
		if(accessFlg){
			return;
		}

		Debug.Log("プレイ回数 = " + play_num + ":クリア = " + clear_flg);
		Debug.Log("NowStageBestTime = " + NowStageBestTime);

		//コールバックを登録
		callbackOtherStageData = _callback;
		
		//動作中フラグ起動
		accessFlg = true;
		
		//アクセス用ダイアログを表示
		accessDialog.Show();

		//アクセス回数
		accessNum = 0;

		//問い合わせを開始
		NextStageAsync(play_num, clear_flg, recommend_flg, NowStageBestTime, autoHide);
	}

	/// <summary>
	/// ゲームを終了する、遊んだ情報とユーザが「ナイス!」した情報も更新
	/// </summary>
	public void CallEndGame(int play_num, bool clear_flg, bool recommend_flg, bool autoHide = true, CompleteOtherStageData _callback = null){
		
		if(accessFlg){
			return;
		}
		
		Debug.Log("プレイ回数 = " + play_num + ":クリア = " + clear_flg);
		Debug.Log("NowStageBestTime = " + NowStageBestTime);
		
		//コールバックを登録
		callbackOtherStageData = _callback;
		
		//動作中フラグ起動
		accessFlg = true;
		
		//アクセス用ダイアログを表示
		accessDialog.Show();
		
		//問い合わせを開始
		EndGameAsync(play_num, clear_flg, recommend_flg, NowStageBestTime, autoHide);
	}

	/// <summary>
	/// チャレンジモードの結果を送る
	/// </summary>
	public void CallSendRank(string userName, int country, string record, string ball, bool autoHide = true, CompleteSendRank _callback = null){

		if(accessFlg){
			return;
		}

		//コールバックを登録
		callbackSendRank = _callback;

		// Clears success and switchStage so a reused struct doesn't report the previous result.
		returnSendRank.Init();
		
		//動作中フラグ起動
		accessFlg = true;
		
		//アクセス用ダイアログを表示
		accessDialog.Show();
		
		//問い合わせを開始
		SendRankAsync(userName, country, record, ball, autoHide);
	}

	/// <summary>
	/// ランキングを取得
	/// </summary>
	public void CallGetRank(bool today, bool autoHide = true, CompleteGetRank _callback = null){

		if(accessFlg){
			return;
		}

		//コールバックを登録
		callbackGetRank = _callback;
		
		// Init resets success and myRank but not count; GetRankAsync sets count again and
		// reallocates rankList.
		returnGetRank.Init();
		
		//動作中フラグ起動
		accessFlg = true;
		
		//アクセス用ダイアログを表示
		accessDialog.Show();
		
		//問い合わせを開始
		GetRankAsync(today, autoHide);
	}

	//時間の再取得
	public void CallRetryTime(bool autoHide = true, CompleteTime _callback = null){

		//アクセス中は通さない
		if(accessFlg){
			return;
		}

		//コールバックを登録
		callbackTime = _callback;

		//初期化
		returnTime.Init();

		//動作中フラグ起動
		accessFlg = true;

		//アクセス用ダイアログを表示
		accessDialog.Show();

		//問い合わせを開始
		RetryTimeAsync(autoHide);
	}
	
	//サーバーから情報を取得し、現在時刻を取得
	public void CallServer(bool autoHide = true, CompleteServer _callback = null){
		
		//アクセス中は通さない
		if(accessFlg){
			return;
		}
		
		//コールバックを登録
		callbackServer = _callback;
		
		//初期化
		returnServer.Init();
		
		//動作中フラグ起動
		accessFlg = true;
		
		//アクセス用ダイアログを表示
		accessDialog.Show();
		
		//問い合わせを開始
		GetServerAsync(autoHide);
	}

	//過不足分を取得
	public void CallSupport(bool autoHide = true, CompleteSupport _callback = null){
		
		//アクセス中は通さない
		if(accessFlg){
			return;
		}
		
		//コールバックを登録
		callbackSupport = _callback;
		
		//初期化
		returnSupport.Init();
		
		//動作中フラグ起動
		accessFlg = true;
		
		//アクセス用ダイアログを表示
		accessDialog.Show();
		
		//問い合わせを開始
		SupportAsync(autoHide);
	}


	/// <summary>
	/// 自分のステージを取得する
	/// </summary>
	void GetMyStageDataAsync(bool autoHide){
		//クエリ作成
		NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>("StageList");

		//条件指定
		List<string> list  = new List<string>();
		// Asks for the rows of all slot IDs in one query, with a Limit equal to the slot count, so
		// one row per slot fits in one page.
		for (int i = 0; i < myStageData.stageList.Length; ++i){
			list.Add(myStageData.stageList[i].stageId);
		}
		query.WhereContainedIn(FIELD_STAGE_ID, list);
		query.OrderByAscending(FIELD_STAGE_INDEX);
		query.Limit = MAX_MY_STAGE;

		//検索実行
		query.FindAsync((List<NCMB.NCMBObject> objectList , NCMB.NCMBException e) => 
		                {
			if(e != null){
				accessFlg = false;

				accessDialog.Hide();

				//コールバックが登録されていたら、失敗した旨を返す
				if(callbackMyStageData != null){
					myStageData.success = false;
					callbackMyStageData(myStageData);
				}
			}
			else {

				accessFlg = false;
				if(autoHide)
					accessDialog.Hide();

				for (int i = 0; i < myStageData.stageList.Length; ++i){
					for (int j = 0; j < objectList.Count; ++j){
						// Rows are matched to slots by their stored stageIndex, not by ID, using
						// an 88 × rows nested loop. A row whose index is outside 0–87 is ignored.
						if(i == System.Convert.ToInt32(objectList[j][FIELD_STAGE_INDEX])){
							myStageData.stageList[i].stageId = System.Convert.ToString(objectList[j][FIELD_STAGE_ID]);
							myStageData.stageList[i].creatorId = System.Convert.ToString(objectList[j][FIELD_CREATOR_ID]);
							myStageData.stageList[i].stageIndex = System.Convert.ToInt32(objectList[j][FIELD_STAGE_INDEX]);
							myStageData.stageList[i].stageName = System.Convert.ToString(objectList[j][FIELD_STAGE_NAME]);
							myStageData.stageList[i].playNum = System.Convert.ToInt64(objectList[j][FIELD_PLAY_NUM]);
							myStageData.stageList[i].clearNum = System.Convert.ToInt64(objectList[j][FIELD_CLEAR_NUM]);
							if(objectList[j].CheckIsDataAvailable(FIELD_CLEAR_RATE)){
								// clearRate and state are read only when the row has them.
								// Otherwise the values set by Init stay: rate 0 and state NONE.
								myStageData.stageList[i].clearRate = System.Convert.ToInt64(objectList[j][FIELD_CLEAR_RATE]);
							}
							myStageData.stageList[i].recommend = System.Convert.ToInt32(objectList[j][FIELD_RECOMMEND]);
							myStageData.stageList[i].stageData = System.Convert.ToString(objectList[j][FIELD_STAGE_DATA]);
							if(objectList[j].CheckIsDataAvailable(FIELD_STATE)){
								myStageData.stageList[i].state = System.Convert.ToInt32(objectList[j][FIELD_STATE]);
							}

							// Recommendation counts are changed with -1 increments on the server,
							// so a stored value can drop below zero; it is shown as 0.
							if (myStageData.stageList[i].recommend < 0)
							{
								myStageData.stageList[i].recommend = 0;
							}
						}
					}
				}
				
				//コールバックが登録されていたら、成功した旨を返す
				if(callbackMyStageData != null){
					myStageData.success = true;
					callbackMyStageData(myStageData);
				}
			}
		});
	}

	/// <summary>
	/// 自分のステージを送信する
	/// </summary>
	/// <param name="stage_index">送信するステージのindex</param>
	void SendMyStageDataAsync(int stage_index, bool autoHide){

		//現在の時間を取得
		//クエリ作成
		NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>("NowTime");
		// Server time comes from saving the first NowTime row and reading back its UpdateDate.
		// Later steps cast this value to DateTime, so the save must have succeeded first.
		System.Nullable<System.DateTime> nowDateTime = null;
		//検索実行
		query.FindAsync((List<NCMB.NCMBObject> timeList , NCMB.NCMBException e) => 
		                {
			if(e != null){
				accessFlg = false;
				
				accessDialog.Hide();
				
				//コールバックが登録されていたら、失敗した旨を返す
				if(callbackMyStageData != null){
					myStageData.success = false;
					callbackMyStageData(myStageData);
				}
			}
			else {

				//自動更新日を更新
				timeList[0]["field"] = 0;
				// Writing any field and saving makes the server stamp a new UpdateDate. Only after
				// this save completes does the row carry the current server time.
				timeList[0].SaveAsync((NCMB.NCMBException e2) => {

					if(e2 != null){
						accessFlg = false;
						
						accessDialog.Hide();
						
						//コールバックが登録されていたら、失敗した旨を返す
						if(callbackMyStageData != null){
							myStageData.success = false;
							callbackMyStageData(myStageData);
						}

					}
					else {

						// The server stamp becomes the stage's createTime, which NEW mode sorts
						// on.
						nowDateTime = timeList[0].UpdateDate;

						//クエリ作成
						query = new NCMB.NCMBQuery<NCMB.NCMBObject>("StageList");

						//条件指定
						query.Limit = 1;
						// Looks up the existing row for this slot's ID. With Limit 1 and ascending
						// createDate, the oldest row wins if duplicates exist.
						query.WhereEqualTo(FIELD_STAGE_ID, myStageData.stageList[stage_index].stageId);
						query.OrderByAscending("createDate");

						//検索実行
						query.FindAsync((List<NCMB.NCMBObject> objectList , NCMB.NCMBException e3) => {
							
							if(e3 != null){
								accessFlg = false;
								
								accessDialog.Hide();
								
								//コールバックが登録されていたら、失敗した旨を返す
								if(callbackMyStageData != null){
									myStageData.success = false;
									callbackMyStageData(myStageData);
								}
							}
							else 
							{
								//存在した場合
								if(objectList.Count != 0)
								{
									// Re-uploading over an existing row resets play, clear and
									// recommend counts, clear rate and best time. The stage then
									// starts its stats over, while the ID and slot index stay the
									// same.
									objectList[0][FIELD_STAGE_ID] = myStageData.stageList[stage_index].stageId;
									objectList[0][FIELD_CREATOR_ID] = myStageData.stageList[stage_index].creatorId;
									objectList[0][FIELD_STAGE_INDEX] = myStageData.stageList[stage_index].stageIndex;
									objectList[0][FIELD_STAGE_NAME] = myStageData.stageList[stage_index].stageName;
									objectList[0][FIELD_PLAY_NUM] = 0;
									objectList[0][FIELD_CLEAR_NUM] = 0;
									objectList[0][FIELD_CLEAR_RATE] = 0;
									objectList[0][FIELD_RECOMMEND] = 0;
									objectList[0][FIELD_STAGE_DATA] = myStageData.stageList[stage_index].stageData;
									objectList[0][FIELD_CREATE_TIME] = (System.DateTime)nowDateTime;
									objectList[0][FIELD_STATE] = (int)STATE_KIND.NONE;
									// Stage searches accept only rows with gimmick at most 2, and
									// ChooseStageAsync reports rows above 2 as unsupported. Every
									// upload writes 2.
									objectList[0][FIELD_GIMMICK] = 2;
									objectList[0][FIELD_BEST_TIME] = DEFAULT_RECORD;

									//位置情報
									NCMB.NCMBGeoPoint geoPoint = new NCMB.NCMBGeoPoint();
									// Each stage gets a random location. Searches that use
									// WhereNearGeoPoint around another random point then return
									// the stages closest to that point, so the set returned varies
									// between searches.
									geoPoint.Latitude = Random.Range(-90f,90f);
									geoPoint.Longitude = Random.Range (-180f,180f);
									objectList[0][FIELD_GEO_POINT] = geoPoint;

									//保存を開始
									objectList[0].SaveAsync((NCMB.NCMBException e4) => {
										
										if(e4 != null){
											accessFlg = false;
											
											accessDialog.Hide();
											
											//コールバックが登録されていたら、失敗した旨を返す
											if(callbackMyStageData != null){
												myStageData.success = false;
												callbackMyStageData(myStageData);
											}
										}
										else 
										{
											accessFlg = false;
											if(autoHide)
												accessDialog.Hide();
											
											if(callbackMyStageData != null){
												myStageData.success = true;
												callbackMyStageData(myStageData);
											}
										}
									});
								}
								else
								{
									NCMB.NCMBObject stage = new NCMB.NCMBObject("StageList");

									//項目を作成
									stage[FIELD_STAGE_ID] = myStageData.stageList[stage_index].stageId;
									stage[FIELD_CREATOR_ID] = myStageData.stageList[stage_index].creatorId;
									stage[FIELD_STAGE_INDEX] = myStageData.stageList[stage_index].stageIndex;
									stage[FIELD_STAGE_NAME] = myStageData.stageList[stage_index].stageName;
									stage[FIELD_PLAY_NUM] = 0;
									stage[FIELD_CLEAR_NUM] = 0;
									stage[FIELD_CLEAR_RATE] = 0;
									// Unlike the overwrite branch, a new row takes its starting
									// recommend count from the local slot data.
									stage[FIELD_RECOMMEND] = myStageData.stageList[stage_index].recommend;//投稿時に決めても良い
									stage[FIELD_STAGE_DATA] = myStageData.stageList[stage_index].stageData;
									stage[FIELD_CREATE_TIME] = (System.DateTime)nowDateTime;
									stage[FIELD_STATE] = (int)STATE_KIND.NONE;
									stage[FIELD_GIMMICK] = 2;
									stage[FIELD_BEST_TIME] = DEFAULT_RECORD;

									//位置情報
									NCMB.NCMBGeoPoint geoPoint = new NCMB.NCMBGeoPoint();
									geoPoint.Latitude = Random.Range(-90f,90f);
									geoPoint.Longitude = Random.Range (-180f,180f);
									stage[FIELD_GEO_POINT] = geoPoint;
									
									//保存を開始
									stage.SaveAsync((NCMB.NCMBException e5) => {
										
										if(e5 != null){
											accessFlg = false;
											
											accessDialog.Hide();
											
											//コールバックが登録されていたら、失敗した旨を返す
											if(callbackMyStageData != null){
												myStageData.success = false;
												callbackMyStageData(myStageData);
											}
										}
										else 
										{
											accessFlg = false;
											if(autoHide)
												accessDialog.Hide();
											
											if(callbackMyStageData != null){
												myStageData.success = true;
												callbackMyStageData(myStageData);
											}
										}
									});
								}
							}
						});
					}
				});
			}
		});
	}

	/// <summary>
	/// 他人の画面を探す
	/// </summary>
	void FindStageAsync(bool autoHide){

		//クエリ作成
		NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>("StageList");

		//条件指定
		query.WhereNotEqualTo(FIELD_STATE, (int)STATE_KIND.BAN);
		// Every mode excludes banned stages, the player's own stages and gimmick values above 2.
		query.WhereNotEqualTo(FIELD_CREATOR_ID, creatorId);
		query.WhereLessThanOrEqualTo(FIELD_GIMMICK, 2);

		// Played stages are excluded only on the first pass and never in FAVORITE mode. If that
		// leaves nothing, the retry with accessNum 1 lets played stages come back.
		if(playedStageList.Count > 0 && findMode != FIND_MODE.FAVORITE && accessNum == 0 )
			query.WhereNotContainedIn(FIELD_STAGE_ID, playedStageList);//プレイ済みのリスト以外

		//ランダム値
		NCMB.NCMBGeoPoint geoPoint = new NCMB.NCMBGeoPoint();
		geoPoint.Latitude = Random.Range(-90f,90f);
		geoPoint.Longitude = Random.Range (-180f,180f);

		//それぞれ条件を指定
		switch (findMode) 
		{
			//ランダム
			case FIND_MODE.RANDOM:
				
				query.WhereNearGeoPoint(FIELD_GEO_POINT, geoPoint);
				query.Limit = MAX_PLAYED_STAGE_LIST;
				
				break;
				//おすすめ
			case FIND_MODE.RECOMMEND:
				query.Limit = MAX_PLAYED_STAGE_LIST;
				
				// Random.Range with ints excludes the upper bound, so values run from 0 to 99.
				// 51–99 (49 values) gives plain popularity order; 0–50 gives a random-area pick
				// among stages with at least one recommendation.
				if(Random.Range(0,MAX_PLAYED_STAGE_LIST) > 50)//半分は完全な人気ステージ
				{
					Debug.Log("完全な人気順");
					query.OrderByDescending(FIELD_RECOMMEND);
				}
				else
				{
					Debug.Log("ランダムな人気順");
					query.WhereNearGeoPoint(FIELD_GEO_POINT, geoPoint);
					query.WhereGreaterThanOrEqualTo(FIELD_RECOMMEND, 1);

				}
				
				break;
				//簡単
			case FIND_MODE.EASY:

				query.Limit = MAX_PLAYED_STAGE_LIST;

				// EASY takes stages with clear rate 65 or higher, HARD those at 30 or lower, each
				// most recently updated first.
				query.WhereGreaterThanOrEqualTo(FIELD_CLEAR_RATE, 65);
				query.OrderByDescending("updateDate");

				break;
				//難しい
			case FIND_MODE.HARD:

				query.Limit = MAX_PLAYED_STAGE_LIST;

				query.WhereLessThanOrEqualTo(FIELD_CLEAR_RATE, 30);
				query.OrderByDescending("updateDate");
				
				break;
				//新着
			case FIND_MODE.NEW:
				
				// NEW returns the 50 newest stages by createTime.
				query.Limit = 50;
				query.OrderByDescending(FIELD_CREATE_TIME);

				break;

				//推薦してくれた人
			case FIND_MODE.FAVORITE:

				//推薦してくれた人がいなければエラーで返す
				if(recommendStageList.Count <= 0){

					accessFlg = false;
					
					accessDialog.Hide();
					
					//コールバックが登録されていたら、失敗した旨を返す
					if(callbackOtherStageData != null){
						otherStageData.success = false;
						callbackOtherStageData(otherStageData);
					}
					
					return;
				}//推薦してくれた人がいない場合、

				//**推薦してくれた人が存在した、でも一周回ってきた
				if(recommendStageTimeList.Count <= 0){
					// When the current cycle is used up, a new cycle starts from a copy of the
					// full favorites list. The copy keeps later removals from touching
					// recommendStageList.
					recommendStageTimeList = new List<string>(recommendStageList);
				}

				query.Limit = MAX_RECOMMEND_STAGE_LIST;
				query.WhereContainedIn(FIELD_STAGE_ID, recommendStageTimeList);
				query.OrderByDescending("updateDate");				
				
				break;
		}

		

		query.FindAsync((List<NCMB.NCMBObject> objectList , NCMB.NCMBException e) => 
		                {
			if(e != null){
				accessFlg = false;
				
				accessDialog.Hide();
				
				//コールバックが登録されていたら、失敗した旨を返す
				if(callbackOtherStageData != null){	
					otherStageData.success = false;
					callbackOtherStageData(otherStageData);
				}
			}
			else 
			{
				//エラー防止
				if(objectList.Count == 0)
				{
					//通常モード、またはお気に入りで一周し直しても見つからないとき
					if(findMode != FIND_MODE.FAVORITE || accessNum != 0){

						// First pass with no rows: retry once without the played filter. Second
						// pass with no rows: fail. Example: RANDOM with all candidates already
						// played → accessNum 1, the retry ignores the history and returns played
						// stages.
						if(accessNum == 0)//1度目ならば
						{
							accessNum = 1;
							FindStageAsync(autoHide);
							return;//終
						}
						else
						{
							accessFlg = false;
							
							accessDialog.Hide();
							
							//コールバックが登録されていたら、失敗した旨を返す
							if(callbackOtherStageData != null){	
								otherStageData.success = false;
								callbackOtherStageData(otherStageData);
							}
							return;//終
						}
					}
					else
					{
						//１周してきたとき
						accessNum = 1;
						// FAVORITE with no rows on the first pass (e.g. the remaining favorites
						// were deleted on the server): refill the cycle from the full list and
						// retry once as accessNum 1.
						recommendStageTimeList = new List<string>(recommendStageList);
						FindStageAsync(autoHide);
					}
					return;
				}

				for (int j = 0; j < objectList.Count; ++j){
					Debug.Log("StageName:" + System.Convert.ToString(objectList[j][FIELD_STAGE_NAME]) + "  " + System.Convert.ToString(objectList[j][FIELD_RECOMMEND]));
				}

				accessFlg = false;
				if(autoHide)
					accessDialog.Hide();

				//一番最初のアクセスであればマイリストの数を取得
				if(myListFirstAccesss){
					// Records how many stages the first search of this session returned; later
					// searches in the same session leave it unchanged.
					myListNum = objectList.Count;
					myListFirstAccesss = false;
				}

				//ランダムに選ぶ
				int randomNum = Random.Range(0, objectList.Count);

				//データを取得
				otherStageData.stageId = System.Convert.ToString(objectList[randomNum][FIELD_STAGE_ID]);
				otherStageData.creatorId = System.Convert.ToString(objectList[randomNum][FIELD_CREATOR_ID]);
				otherStageData.stageIndex = System.Convert.ToInt32(objectList[randomNum][FIELD_STAGE_INDEX]);
				otherStageData.stageName = System.Convert.ToString(objectList[randomNum][FIELD_STAGE_NAME]);
				otherStageData.playNum = System.Convert.ToInt64(objectList[randomNum][FIELD_PLAY_NUM]);
				otherStageData.clearNum = System.Convert.ToInt64(objectList[randomNum][FIELD_CLEAR_NUM]);
				// Reads state and bestTime without availability checks, unlike ChooseStageAsync,
				// so this path relies on rows having those columns.
				otherStageData.clearRate = System.Convert.ToInt64(objectList[randomNum][FIELD_CLEAR_RATE]);
				otherStageData.recommend = System.Convert.ToInt32(objectList[randomNum][FIELD_RECOMMEND]);
				otherStageData.stageData = System.Convert.ToString(objectList[randomNum][FIELD_STAGE_DATA]);
				otherStageData.state = System.Convert.ToInt32(objectList[randomNum][FIELD_STATE]);
				otherStageData.bestTime = System.Convert.ToString(objectList[randomNum][FIELD_BEST_TIME]);

				// Both best times start from the server's value, so a run only counts as a new
				// best if it beats what the server held at load.
				NowStageBestTime = StageBestTime = otherStageData.bestTime;


				//おすすめ数が-1にならないように
				if (otherStageData.recommend < 0){
					otherStageData.recommend = 0;
				}

				//遊んだ画面に登録
				if(playedStageList.Count + 1 >= MAX_PLAYED_STAGE_LIST){
					// Drops the oldest entry at 99 items before adding, so the list peaks at 99
					// entries.
					playedStageList.RemoveAt(0);//古いものから削除
				}
				playedStageList.Add(otherStageData.stageId);
				playedStageTimeList.Add(otherStageData.stageId);

				// In FAVORITE mode the shown stage leaves the cycle list, so favorites aren't
				// repeated until the cycle refills.
				if(findMode == FIND_MODE.FAVORITE)
					recommendStageTimeList.Remove(otherStageData.stageId);

				// Saved after every pick so the played filter carries over to later launches.
				PlayerPrefsUtility.SaveList(DEFINE_PLAYED_STAGE_LIST, playedStageList);

				//コールバックが登録されていたら、成功した旨を返す
				if(callbackOtherStageData != null){
					otherStageData.success = true;
					callbackOtherStageData(otherStageData);
				}

			}
		});
	}

	/// <summary>
	/// 次の他人の画面へ、遊んだ情報とユーザが「ナイス!」した情報も更新
	/// </summary>
	/// <param name="play_num">プレイ回数</param>
	/// <param name="clear_flg">クリアしたフラグ</param>
	/// <param name="recommend_flg">「ナイス!」したフラグ</param>
	void NextStageAsync(int play_num, bool clear_flg, bool recommend_flg, string stage_time, bool autoHide){
		//一番最初はなにもデータがない
		if(otherStageData.stageId == string.Empty){

			// With no stage loaded yet there is nothing to update, so this just searches for the
			// first stage; play_num, clear_flg and recommend_flg are not used.
			otherStageData.Init();
			FindStageAsync(autoHide);
			return;
		}

		//すでに「ナイス!」された画面かどうかを調べる
		bool isRecommended = isRecommendedCheck();

		//クエリ作成
		NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>("StageList");
		
		//条件指定
		query.Limit = 1;
		// Fetches the current stage row again so fresh counts feed the clear-rate calculation.
		query.WhereEqualTo(FIELD_STAGE_ID, otherStageData.stageId);
		query.OrderByAscending("createDate");
		
		//検索実行
		query.FindAsync((List<NCMB.NCMBObject> objectList , NCMB.NCMBException e) => 
		                {
			if(e != null){
				accessFlg = false;
				
				accessDialog.Hide();
				
				//コールバックが登録されていたら、失敗した旨を返す
				if(callbackOtherStageData != null){
					otherStageData.success = false;
					callbackOtherStageData(otherStageData);
				}
				
			}
			else 
			{
				//存在した場合
				if(objectList.Count != 0)
				{
					//needの更新用に積算
					long playNumTemp1 = System.Convert.ToInt64(objectList[0][NiftyNetwork.FIELD_PLAY_NUM]);
					long clearNumTemp1 = System.Convert.ToInt64(objectList[0][NiftyNetwork.FIELD_CLEAR_NUM]);
					playNumTemp1 += play_num;
					if(clear_flg)
						clearNumTemp1 ++;
					
					
					// The counts themselves are sent as Increment operations, not as the totals
					// computed above, so other players' plays recorded in the meantime are added
					// to rather than overwritten.
					objectList[0][NiftyNetwork.FIELD_CLEAR_RATE] = CheckClearRate(playNumTemp1, clearNumTemp1);

					//プレイ数を足す
					objectList[0].Increment(NiftyNetwork.FIELD_PLAY_NUM, play_num);

					//クリアしたらクリアしたカウントを足す
					if(clear_flg){
						// Recommend changes only on a transition: checked and not yet in
						// recommendStageList → +1, unchecked and in the list → -1, anything else →
						// no change. Repeated submissions therefore don't count twice.
						// isRecommended was read before the query, so it reflects the state before
						// this update.
						objectList[0].Increment(NiftyNetwork.FIELD_CLEAR_NUM, 1);
					}

					//ナイスチェックをしたら
					if(recommend_flg){

						//すでに推薦されている、何もしない
						if(isRecommended){

						}//推薦されていない
						else{
							//推薦数を足す
							objectList[0].Increment(NiftyNetwork.FIELD_RECOMMEND, 1);
						}
					}
					else //ナイスチェックを外したら
					{

						//推薦されている
						if(isRecommended){
							//推薦数を減らす
							objectList[0].Increment(NiftyNetwork.FIELD_RECOMMEND, -1);
						}
						else{//推薦されていない、何もしない
							
						}
					}

					//ベストタイムが更新されているかチェック
					if(isBestTime(stage_time)){
						// The stored best time is replaced only when stage_time beats
						// StageBestTime.
						objectList[0][FIELD_BEST_TIME] = stage_time;
					}

					//位置情報
					NCMB.NCMBGeoPoint geoPoint = new NCMB.NCMBGeoPoint();
					// A new random location each play changes which random searches the stage
					// shows up in.
					geoPoint.Latitude = Random.Range(-90f,90f);
					geoPoint.Longitude = Random.Range (-180f,180f);
					objectList[0][FIELD_GEO_POINT] = geoPoint;


					//保存を開始
					objectList[0].SaveAsync((NCMB.NCMBException e2) => {
						
						// The local recommendation list is updated only after the server save
						// succeeds, so a failed save leaves local and server counts in step.
						if(e2 != null){
							accessFlg = false;
							
							accessDialog.Hide();
							
							//コールバックが登録されていたら、失敗した旨を返す
							if(callbackOtherStageData != null){
								otherStageData.success = false;
								callbackOtherStageData(otherStageData);
							}
						}
						else 
						{
							//新規で「ナイス!」したなら内部リストに保存
							if(recommend_flg){
								//すでに推薦されている、何もしない
								if(isRecommended){
									
								}//推薦されていない
								else{
									//推薦リストが最大数に近づいたら、古いものから削除
									if(recommendStageList.Count + 1 > MAX_RECOMMEND_STAGE_LIST){
										// Keeps the list at most MAX_RECOMMEND_STAGE_LIST; at 120
										// entries the oldest is dropped before the new ID is
										// added.
										recommendStageList.RemoveAt(0);
									}
									recommendStageList.Add(otherStageData.stageId);
								}
							}
							else{//「ナイス!」を解除したならば
								//すでに推薦されている、
								if(isRecommended){
									recommendStageList.Remove(otherStageData.stageId);
									// Removing a favorite lowers myListNum as well; it is not
									// recomputed from the list.
									--myListNum;
								}
								//推薦されていないならば
								else{

								}
							}
							// The list is saved on every successful update, even when it didn't
							// change.
							PlayerPrefsUtility.SaveList(DEFINE_RECOMMEND_STAGE_LIST, recommendStageList);


							// After the update the method moves straight on to the next stage.
							// accessFlg stays set through that search, and the caller's callback
							// receives the next stage rather than the result of this save.
							otherStageData.Init();
							FindStageAsync(autoHide);
						}
					});
				}
				else
				{
					accessFlg = false;
					
					accessDialog.Hide();
					
					//コールバックが登録されていたら、失敗した旨を返す
					if(callbackOtherStageData != null){
						otherStageData.success = false;
						callbackOtherStageData(otherStageData);
					}
				}
			}
		});
	}

	/// <summary>
	/// 名前かIDで指定したステージを探す
	/// </summary>
	void ChooseStageAsync(bool autoHide){
		//クエリ作成
		NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>("StageList");
		
		//条件指定
		query.Limit = MAX_RECOMMEND_STAGE_LIST;
		// With Limit 120 sorted by updateDate, a name lookup that matches several stages picks one
		// of them at random below.
		query.OrderByDescending("updateDate");
		if(findMode == FIND_MODE.CHOOSE_ID){
			// CHOOSE_ID matches the exact stageId and CHOOSE_NAME the exact stageName. Any other
			// mode leaves the query unfiltered.
			query.WhereEqualTo(FIELD_STAGE_ID, chooseString);
		}
		else if(findMode == FIND_MODE.CHOOSE_NAME){
			query.WhereEqualTo(FIELD_STAGE_NAME, chooseString);
		}
		
		//検索実行
		query.FindAsync((List<NCMB.NCMBObject> objectList , NCMB.NCMBException e) => 
		                {
			if(e != null){
				accessFlg = false;
				
				accessDialog.Hide();
				
				//コールバックが登録されていたら、失敗した旨を返す
				if(callbackOtherStageData != null){	
					otherStageData.success = false;
					callbackOtherStageData(otherStageData);
				}
			}
			else 
			{
				//エラー防止
				if(objectList.Count == 0)
				{
					accessFlg = false;
					
					accessDialog.Hide();
					
					//コールバックが登録されていたら、失敗した旨を返す
					if(callbackOtherStageData != null){	
						otherStageData.success = false;
						// mismatch tells the caller that no stage has that ID or name, as opposed
						// to a network failure.
						otherStageData.mismatch = true;
						callbackOtherStageData(otherStageData);
					}
					return;
				}

				//ランダムに選ぶ
				int randomNum = Random.Range(0, objectList.Count);

				//エラー防止
				if(System.Convert.ToInt32(objectList[randomNum][FIELD_GIMMICK]) > 2){

					// A row with gimmick above 2 is refused with unsupport set, and the dialog is
					// hidden whatever autoHide says.
					accessFlg = false;			
					accessDialog.Hide();

					//コールバックが登録されていたら、失敗した旨を返す
					if(callbackOtherStageData != null){	
						otherStageData.success = false;
						otherStageData.unsupport = true;
						callbackOtherStageData(otherStageData);
					}
					return;
				}



				accessFlg = false;
				if(autoHide)
					accessDialog.Hide();
				

				//データを取得
				otherStageData.stageId = System.Convert.ToString(objectList[randomNum][FIELD_STAGE_ID]);
				otherStageData.creatorId = System.Convert.ToString(objectList[randomNum][FIELD_CREATOR_ID]);
				otherStageData.stageIndex = System.Convert.ToInt32(objectList[randomNum][FIELD_STAGE_INDEX]);
				otherStageData.stageName = System.Convert.ToString(objectList[randomNum][FIELD_STAGE_NAME]);
				otherStageData.playNum = System.Convert.ToInt64(objectList[randomNum][FIELD_PLAY_NUM]);
				otherStageData.clearNum = System.Convert.ToInt64(objectList[randomNum][FIELD_CLEAR_NUM]);
				// Rows created without these columns keep the defaults from Init: rate 0, state
				// NONE and the default record.
				if(objectList[randomNum].CheckIsDataAvailable(FIELD_CLEAR_RATE)){
					otherStageData.clearRate = System.Convert.ToInt64(objectList[randomNum][FIELD_CLEAR_RATE]);//初期化とき無いので分岐
				}
				otherStageData.recommend = System.Convert.ToInt32(objectList[randomNum][FIELD_RECOMMEND]);
				otherStageData.stageData = System.Convert.ToString(objectList[randomNum][FIELD_STAGE_DATA]);//UTF-16
				if(objectList[randomNum].CheckIsDataAvailable(FIELD_STATE)){
					otherStageData.state = System.Convert.ToInt32(objectList[randomNum][FIELD_STATE]);//初期化とき無いので分岐
				}
				if(objectList[randomNum].CheckIsDataAvailable(FIELD_BEST_TIME)){
					otherStageData.bestTime = System.Convert.ToString(objectList[randomNum][FIELD_BEST_TIME]);//初期化とき無いので分岐
				}
				
				// Both best times are reset for the chosen stage. This path does not add the stage
				// to playedStageList.
				NowStageBestTime = StageBestTime = otherStageData.bestTime;
				
				

				//おすすめ数が-1にならないように
				if (otherStageData.recommend < 0){
					otherStageData.recommend = 0;
				}
				
				//コールバックが登録されていたら、成功した旨を返す
				if(callbackOtherStageData != null){
					otherStageData.success = true;
					callbackOtherStageData(otherStageData);
				}
			}
		});

	}

	/// <summary>
	/// 次の選んだステージへ、遊んだ情報とユーザが「ナイス!」した情報も更新
	/// </summary>
	/// <param name="play_num">プレイ回数</param>
	/// <param name="clear_flg">クリアしたフラグ</param>
	/// <param name="recommend_flg">「ナイス!」したフラグ</param>
	void NextChooseStageAsync(int play_num, bool clear_flg, bool recommend_flg, string stage_time, bool autoHide){
		//一番最初はなにもデータがない
		if(otherStageData.stageId == string.Empty){
			
			// Same steps as NextStageAsync: re-fetch the row, apply the counts and recommend
			// transitions, save, update the local list, then chain into FindStageAsync using the
			// current findMode.
			otherStageData.Init();
			FindStageAsync(autoHide);
			return;
		}
		
		//すでに「ナイス!」された画面かどうかを調べる
		bool isRecommended = isRecommendedCheck();
		
		//クエリ作成
		NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>("StageList");
		
		//条件指定
		query.Limit = 1;
		query.WhereEqualTo(FIELD_STAGE_ID, otherStageData.stageId);
		query.OrderByAscending("createDate");
		
		//検索実行
		query.FindAsync((List<NCMB.NCMBObject> objectList , NCMB.NCMBException e) => 
		                {
			if(e != null){
				accessFlg = false;
				
				accessDialog.Hide();
				
				//コールバックが登録されていたら、失敗した旨を返す
				if(callbackOtherStageData != null){
					otherStageData.success = false;
					callbackOtherStageData(otherStageData);
				}
				
			}
			else 
			{
				//存在した場合
				if(objectList.Count != 0)
				{
					//needの更新用に積算
					long playNumTemp1 = System.Convert.ToInt64(objectList[0][NiftyNetwork.FIELD_PLAY_NUM]);
					long clearNumTemp1 = System.Convert.ToInt64(objectList[0][NiftyNetwork.FIELD_CLEAR_NUM]);
					playNumTemp1 += play_num;
					if(clear_flg)
						clearNumTemp1 ++;
					
					
					objectList[0][NiftyNetwork.FIELD_CLEAR_RATE] = CheckClearRate(playNumTemp1, clearNumTemp1);
					
					//プレイ数を足す
					objectList[0].Increment(NiftyNetwork.FIELD_PLAY_NUM, play_num);
					
					//クリアしたらクリアしたカウントを足す
					if(clear_flg){
						objectList[0].Increment(NiftyNetwork.FIELD_CLEAR_NUM, 1);
					}
					
					//ナイスチェックをしたら
					if(recommend_flg){
						
						//すでに推薦されている、何もしない
						if(isRecommended){
							
						}//推薦されていない
						else{
							//推薦数を足す
							objectList[0].Increment(NiftyNetwork.FIELD_RECOMMEND, 1);
						}
					}
					else //ナイスチェックを外したら
					{
						
						//推薦されている
						if(isRecommended){
							//推薦数を減らす
							objectList[0].Increment(NiftyNetwork.FIELD_RECOMMEND, -1);
						}
						else{//推薦されていない、何もしない
							
						}
					}

					//ベストタイムが更新されているかチェック
					if(isBestTime(stage_time)){
						objectList[0][FIELD_BEST_TIME] = stage_time;
					}
					
					//位置情報
					NCMB.NCMBGeoPoint geoPoint = new NCMB.NCMBGeoPoint();
					geoPoint.Latitude = Random.Range(-90f,90f);
					geoPoint.Longitude = Random.Range (-180f,180f);
					objectList[0][FIELD_GEO_POINT] = geoPoint;
					
					
					//保存を開始
					objectList[0].SaveAsync((NCMB.NCMBException e2) => {
						
						if(e2 != null){
							accessFlg = false;
							
							accessDialog.Hide();
							
							//コールバックが登録されていたら、失敗した旨を返す
							if(callbackOtherStageData != null){
								otherStageData.success = false;
								callbackOtherStageData(otherStageData);
							}
						}
						else 
						{
							//新規で「ナイス!」したなら内部リストに保存
							if(recommend_flg){
								//すでに推薦されている、何もしない
								if(isRecommended){
									
								}//推薦されていない
								else{
									//推薦リストが最大数に近づいたら、古いものから削除
									if(recommendStageList.Count + 1 > MAX_RECOMMEND_STAGE_LIST){
										recommendStageList.RemoveAt(0);
									}
									recommendStageList.Add(otherStageData.stageId);
								}
							}
							else{//「ナイス!」を解除したならば
								//すでに推薦されている、
								if(isRecommended){
									recommendStageList.Remove(otherStageData.stageId);
									--myListNum;
								}
								//推薦されていないならば
								else{
									
								}
							}
							PlayerPrefsUtility.SaveList(DEFINE_RECOMMEND_STAGE_LIST, recommendStageList);
							
							
							otherStageData.Init();
							FindStageAsync(autoHide);
						}
					});
				}
				else
				{
					accessFlg = false;
					
					accessDialog.Hide();
					
					//コールバックが登録されていたら、失敗した旨を返す
					if(callbackOtherStageData != null){
						otherStageData.success = false;
						callbackOtherStageData(otherStageData);
					}
				}
			}
		});
	}

	/// <summary>
	/// チャレンジモードのモードを探す
	/// </summary>
	void ChallengeStageAsync(bool autoHide){

		//じかんを取得
		//クエリ作成
		NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>("NowTime");
		// The challenge chain makes three or four server calls: sync time through NowTime, fetch
		// upcoming ChallengeStage rows, and if fewer than 7 exist, pick a candidate and save one
		// more row.
		System.DateTime nowDateTime = new System.DateTime();
		string nowDateTimeString = "2016/01/01";
		// Captured here but set again after StartClock below, so the top-up row's date comes from
		// the freshly synced clock.
		System.DateTime challengeClock = clockTime;
		//検索実行
		query.FindAsync((List<NCMB.NCMBObject> objectList , NCMB.NCMBException e) => 
		                {
			if(e != null){
				accessFlg = false;
				
				accessDialog.Hide();
				
				//コールバックが登録されていたら、失敗した旨を返す
				if(callbackOtherStageData != null){
					otherStageData.success = false;
					callbackOtherStageData(otherStageData);
				}
				accessFlg = false;
				accessDialog.Hide();
			}
			else {
				
				//自動更新日を更新
				objectList[0]["field"] = 0;
				objectList[0].SaveAsync((NCMB.NCMBException e2) => {
					
					if(e2 != null){
						accessFlg = false;
						
						accessDialog.Hide();
						
						//コールバックが登録されていたら、失敗した旨を返す
						if(callbackOtherStageData != null){
							otherStageData.success = false;
							callbackOtherStageData(otherStageData);
						}
						
						accessFlg = false;
						accessDialog.Hide();
					}
					else {

						accessFlg = false;			
						if(autoHide)
							accessDialog.Hide();

						//現在時刻の更新
						nowDateTime = objectList[0].UpdateDate.Value.AddHours(9);

						//デバッグ編集中であれば待ち時間がすぐに経過するように修正
						if(debugTimeFlg)
							nowDateTime = nowDateTime.Add(debugTime);

						// The server stamp is shifted by nine hours, plus debugTime when enabled,
						// before formatting. The day string changes when the shifted time passes
						// midnight. The '/' in the custom format is the current culture's date
						// separator.
						nowDateTimeString = GetDateString(nowDateTime);
						
						//動作中のステージを保存
						//プレイ中のステージを更新し保存
						nowChallengeStage = nowDateTimeString;
						// Sets registeredFlg for today and nextDay, the midnight that GetTimeLeft
						// counts down to.
						CheckRegistered(nowDateTimeString);
						// Also calls StaminaDamage, so heal timing starts or resumes on the synced
						// clock.
						StartClock(nowDateTime);

						//残り時間を取得
						challengeClock = clockTime;


						// Dates are stored as yyyy/MM/dd, whose text order matches calendar order,
						// so ascending order with date ≥ today puts today's or the next scheduled
						// stage first. The second Limit (10) replaces the first.
						query = new NCMB.NCMBQuery<NCMB.NCMBObject>("ChallengeStage");

						query.Limit = MAX_RECOMMEND_STAGE_LIST;
						query.OrderByAscending(FIELD_DATE);
						query.WhereGreaterThanOrEqualTo(FIELD_DATE, nowDateTimeString);
						query.Limit = 10;
						query.FindAsync((List<NCMB.NCMBObject> stageList, NCMB.NCMBException e3) => 
						                {
							if(e3 != null){
								accessFlg = false;
								
								accessDialog.Hide();
								
								//コールバックが登録されていたら、失敗した旨を返す
								if(callbackOtherStageData != null){
									otherStageData.success = false;
									callbackOtherStageData(otherStageData);
								}
							}
							else {
								
								
								//エラー防止
								if(stageList.Count == 0)
								{
									accessFlg = false;
									
									accessDialog.Hide();
									
									//コールバックが登録されていたら、失敗した旨を返す
									if(callbackOtherStageData != null){
										otherStageData.success = false;
										otherStageData.mismatch = true;
										callbackOtherStageData(otherStageData);
									}
									return;
								}

								// Below 7 upcoming rows, one more challenge is added per call. The
								// caller always receives stageList[0], whether or not the addition
								// succeeds.
								Debug.Log("stageList.Count:" + stageList.Count);

								//登録済みのチャレンジステージが7日分ない場合
								if(stageList.Count < 7)
								{
									//追加する候補のステージを探す
									query = new NCMB.NCMBQuery<NCMB.NCMBObject>("StageList");
		
									//条件指定
									query.WhereNotEqualTo(FIELD_STATE, (int)STATE_KIND.BAN);
									// Candidates are non-banned stages with gimmick ≤ 2, clear
									// rate between 20 and 80 and at least 5 plays, sampled near a
									// random point.
									query.WhereLessThanOrEqualTo(FIELD_GIMMICK, 2);
									query.WhereGreaterThanOrEqualTo(FIELD_CLEAR_RATE, 20f);
									query.WhereLessThanOrEqualTo(FIELD_CLEAR_RATE, 80f);
									query.WhereGreaterThanOrEqualTo(FIELD_PLAY_NUM, 5);
									
									query.Limit = MAX_PLAYED_STAGE_LIST;
									
									NCMB.NCMBGeoPoint geoPoint = new NCMB.NCMBGeoPoint();
									geoPoint.Latitude = Random.Range(-90f,90f);
									geoPoint.Longitude = Random.Range (-180f,180f);
									
									query.WhereNearGeoPoint(FIELD_GEO_POINT, geoPoint);
									query.FindAsync((List<NCMB.NCMBObject> challengeList , NCMB.NCMBException e4) => {
										if(e4 != null){
											// If the candidate search fails, the current challenge
											// is still returned with success = true; only the
											// top-up is skipped.
											NCMB.NCMBObject firstData = stageList[0];

											accessFlg = false;
											if(autoHide)
												accessDialog.Hide();

											otherStageData.stageName = string.Empty;
											otherStageData.stageData = System.Convert.ToString(firstData[FIELD_STAGE_DATA]);

											//コールバックが登録されていたら、成功した旨を返す
											if(callbackOtherStageData != null){
												otherStageData.success = true;
												callbackOtherStageData(otherStageData);
											}
										}
										else {
											//リストもなにもなかった場合、最初のデータを返す
											if(challengeList.Count == 0)
											{
												NCMB.NCMBObject firstData = stageList[0];

												accessFlg = false;
												if(autoHide)
													accessDialog.Hide();

												otherStageData.stageName = string.Empty;
												otherStageData.stageData = System.Convert.ToString(firstData[FIELD_STAGE_DATA]);
												
												//コールバックが登録されていたら、成功した旨を返す
												if(callbackOtherStageData != null){
													otherStageData.success = true;
													callbackOtherStageData(otherStageData);
												}
												return;
											}
											
											//リストをシャッフル
											System.Collections.Generic.List<NCMB.NCMBObject> replayList = new System.Collections.Generic.List<NCMB.NCMBObject>(challengeList);
											System.Random rand = new System.Random();
											int n = replayList.Count;
											
											// Fisher–Yates shuffle: each pass swaps position n
											// with a random index in 0..n. Only the first element
											// is used afterwards.
											while (n > 1)
											{
												n--;
												int k = rand.Next(n + 1);
												NCMB.NCMBObject temp = replayList[k];
												replayList[k] = replayList[n];
												replayList[n] = temp;
											}

											//先頭の１つを取得
											NCMB.NCMBObject lastData = replayList[0];
											
											//チャレンジステージに登録
											
											NCMB.NCMBObject challengeStage = new NCMB.NCMBObject("ChallengeStage");

											// The new row is dated the clock date plus the number
											// of rows found; e.g. with 3 upcoming rows it is 3
											// days after the current clock date.
											challengeClock = challengeClock.AddDays(stageList.Count);
											string challengeClockString = DateToString(challengeClock, true);
							
											challengeStage[FIELD_DATE] = challengeClockString;
											challengeStage[FIELD_STAGE_DATA] = System.Convert.ToString(lastData[FIELD_STAGE_DATA]);//UTF-16
											challengeStage[FIELD_STAGE_ID] = System.Convert.ToString(lastData[FIELD_STAGE_ID]);
											
											//保存を開始
											challengeStage.SaveAsync((NCMB.NCMBException e5) => {
												
												//最初に取得した結果
												NCMB.NCMBObject firstData = stageList[0];
												
												// The save result e5 is not checked; the first
												// fetched challenge is returned as a success either
												// way.
												accessFlg = false;
												if(autoHide)
													accessDialog.Hide();
												
												otherStageData.stageName = string.Empty;
												otherStageData.stageData = System.Convert.ToString(firstData[FIELD_STAGE_DATA]);
												
												//コールバックが登録されていたら、成功した旨を返す
												if(callbackOtherStageData != null){
													otherStageData.success = true;
													callbackOtherStageData(otherStageData);
												}
												
											});
										}
									});

									return;
								}//終了処理の終わり

								//動くステージの情報
								//最初に取得した結果
								NCMB.NCMBObject tempData = stageList[0];


								accessFlg = false;
								if(autoHide)
									accessDialog.Hide();

								// A challenge result carries only stageData. stageName is emptied,
								// and the other fields keep the values from Init in
								// CallChallengeStage.
								otherStageData.stageName = string.Empty;
								otherStageData.stageData = System.Convert.ToString(tempData[FIELD_STAGE_DATA]);

								//コールバックが登録されていたら、成功した旨を返す
								if(callbackOtherStageData != null){
									otherStageData.success = true;
									callbackOtherStageData(otherStageData);
								}
							}
						});
					
					}
				});
			}
		});
	}

	/// <summary>
	/// エンドレスゲームを終了する
	/// </summary>
	/// <param name="play_num">プレイ回数</param>
	/// <param name="clear_flg">クリアしたフラグ</param>
	/// <param name="recommend_flg">「ナイス!」したフラグ</param>
	void EndGameAsync(int play_num, bool clear_flg, bool recommend_flg, string stage_time, bool autoHide){
		
		//すでに「ナイス!」された画面かどうかを調べる
		bool isRecommended = isRecommendedCheck();
		
		//クエリ作成
		NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>("StageList");
		
		//条件指定
		query.Limit = 1;
		// Has no empty-stageId check, unlike NextStageAsync, so it assumes a stage is loaded. It
		// applies the same count, rate, recommend, best-time and location updates.
		query.WhereEqualTo(FIELD_STAGE_ID, otherStageData.stageId);
		query.OrderByAscending("createDate");
		
		//検索実行
		query.FindAsync((List<NCMB.NCMBObject> objectList , NCMB.NCMBException e) => 
		                {
			if(e != null){
				accessFlg = false;
				
				accessDialog.Hide();
				
				//コールバックが登録されていたら、失敗した旨を返す
				if(callbackOtherStageData != null){
					otherStageData.success = false;
					callbackOtherStageData(otherStageData);
				}
				
			}
			else 
			{
				//存在した場合
				if(objectList.Count != 0)
				{
					//needの更新用に積算
					long playNumTemp1 = System.Convert.ToInt64(objectList[0][NiftyNetwork.FIELD_PLAY_NUM]);
					long clearNumTemp1 = System.Convert.ToInt64(objectList[0][NiftyNetwork.FIELD_CLEAR_NUM]);
					playNumTemp1 += play_num;
					if(clear_flg)
						clearNumTemp1 ++;
					
					
					objectList[0][NiftyNetwork.FIELD_CLEAR_RATE] = CheckClearRate(playNumTemp1, clearNumTemp1);
					
					//プレイ数を足す
					objectList[0].Increment(NiftyNetwork.FIELD_PLAY_NUM, play_num);
					
					//クリアしたらクリアしたカウントを足す
					if(clear_flg){
						objectList[0].Increment(NiftyNetwork.FIELD_CLEAR_NUM, 1);
					}
					
					//ナイスチェックをしたら
					if(recommend_flg){
						
						//すでに推薦されている、何もしない
						if(isRecommended){
							
						}//推薦されていない
						else{
							//推薦数を足す
							objectList[0].Increment(NiftyNetwork.FIELD_RECOMMEND, 1);
						}
					}
					else //ナイスチェックを外したら
					{
						
						//推薦されている
						if(isRecommended){
							//推薦数を減らす
							objectList[0].Increment(NiftyNetwork.FIELD_RECOMMEND, -1);
						}
						else{//推薦されていない、何もしない
							
						}
					}

					//ベストタイムが更新されているかチェック
					if(isBestTime(stage_time)){
						objectList[0][FIELD_BEST_TIME] = stage_time;
					}
					
					//位置情報
					NCMB.NCMBGeoPoint geoPoint = new NCMB.NCMBGeoPoint();
					geoPoint.Latitude = Random.Range(-90f,90f);
					geoPoint.Longitude = Random.Range (-180f,180f);
					objectList[0][FIELD_GEO_POINT] = geoPoint;
					
					
					//保存を開始
					objectList[0].SaveAsync((NCMB.NCMBException e2) => {
						
						if(e2 != null){
							accessFlg = false;
							
							accessDialog.Hide();
							
							//コールバックが登録されていたら、失敗した旨を返す
							if(callbackOtherStageData != null){
								otherStageData.success = false;
								callbackOtherStageData(otherStageData);
							}
						}
						else 
						{
							
							// After a successful save the FAVORITE cycle list is cleared, so the
							// next favorites search starts a new cycle. The callback reports this
							// stage, and no new stage is fetched.
							accessFlg = false;
							if(autoHide)
								accessDialog.Hide();

							//きちんと保存ができたらリストをクリア
							recommendStageTimeList = new List<string>();//重複防止のため


							//新規で「ナイス!」したなら内部リストに保存
							if(recommend_flg){
								//すでに推薦されている、何もしない
								if(isRecommended){
									
								}//推薦されていない
								else{
									//推薦リストが最大数に近づいたら、古いものから削除
									if(recommendStageList.Count + 1 > MAX_RECOMMEND_STAGE_LIST){
										recommendStageList.RemoveAt(0);
									}
									recommendStageList.Add(otherStageData.stageId);
								}
							}
							else{//「ナイス!」を解除したならば
								//すでに推薦されている、
								if(isRecommended){
									recommendStageList.Remove(otherStageData.stageId);
									--myListNum;
								}
								//推薦されていないならば
								else{
									
								}
							}
							PlayerPrefsUtility.SaveList(DEFINE_RECOMMEND_STAGE_LIST, recommendStageList);


							//コールバックが登録されていたら、成功した旨を返す
							if(callbackOtherStageData != null){
								otherStageData.success = true;
								callbackOtherStageData(otherStageData);
							}


						}
					});


				}
				else
				{
					accessFlg = false;
					
					accessDialog.Hide();
					
					//コールバックが登録されていたら、失敗した旨を返す
					if(callbackOtherStageData != null){
						otherStageData.success = false;
						callbackOtherStageData(otherStageData);
					}
				}
			}
		});
	}

	/// <summary>
	/// チャレンジモードの記録送信
	/// </summary>
	/// <param name="userName">ユーザ名</param>
	/// <param name="country">国</param>
	/// <param name="record">記録</param>
	/// <param name="autoHide">自動で非表示とするか</param>
	void SendRankAsync(string userName, int country, string record, string ball, bool autoHide){

		//現在の時間を取得
		//クエリ作成
		NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>("NowTime");
		// Same NowTime save-and-read step as the other chains; the time read here decides the
		// month row and the day column the record goes into.
		System.DateTime nowDateTime = new System.DateTime();
		string nowDateMonthString = "2016/01";
		string nowDateTimeString = "2016/01/01";
		//検索実行
		query.FindAsync((List<NCMB.NCMBObject> objectList , NCMB.NCMBException e) => 
		                {
			if(e != null){
				accessFlg = false;
				
				accessDialog.Hide();
				
				//コールバックが登録されていたら、失敗した旨を返す
				if(callbackSendRank != null){
					returnSendRank.success = false;
					callbackSendRank(returnSendRank);
				}
				accessFlg = false;
				accessDialog.Hide();
			}
			else {
				
				//自動更新日を更新
				objectList[0]["field"] = 0;
				objectList[0].SaveAsync((NCMB.NCMBException e2) => {
					
					if(e2 != null){
						accessFlg = false;
						
						accessDialog.Hide();
						
						//コールバックが登録されていたら、失敗した旨を返す
						if(callbackSendRank != null){
							returnSendRank.success = false;
							callbackSendRank(returnSendRank);
						}

						accessFlg = false;
						accessDialog.Hide();
					}
					else {
						accessFlg = false;			
						if(autoHide)
							accessDialog.Hide();


						//現在時刻の更新
						nowDateTime = objectList[0].UpdateDate.Value.AddHours(9);

						//デバッグ編集中であれば待ち時間がすぐに経過するように修正
						if(debugTimeFlg)
							nowDateTime = nowDateTime.Add(debugTime);

						// Month string (yyyy/MM) that identifies this player's ranking row for the
						// month; one row per creator per month.
						nowDateMonthString = GetMonthString(nowDateTime);
						nowDateTimeString = GetDateString(nowDateTime);


						//時間情報も更新しておく
						StartClock(nowDateTime);


						//時間が切り替わっている場合
						if(nowChallengeStage != nowDateTimeString){
							
							// If the server day has moved past the loaded challenge day, nothing
							// is sent and the caller gets success with switchStage set, so it can
							// load the new day's stage.
							accessFlg = false;
							if(autoHide)
								accessDialog.Hide();


							//コールバックが登録されていたら、成功した旨を返す
							if(callbackSendRank != null){
								returnSendRank.success = true;
								returnSendRank.switchStage = true;//ステージ切り替え判定フラグ
								callbackSendRank(returnSendRank);
							}
							
							return;
						}

						//クエリ作成
						query = new NCMB.NCMBQuery<NCMB.NCMBObject>("ChallengeRanking");

						//条件指定
						query.WhereEqualTo(FIELD_CREATOR_ID, creatorId);
						// Finds this player's row for the month, oldest first when duplicates
						// exist.
						query.WhereEqualTo(FIELD_MONTH, nowDateMonthString);
						query.OrderByAscending("createDate");
						
						
						//検索実行
						query.FindAsync((List<NCMB.NCMBObject> rankList , NCMB.NCMBException e3) => 
						                {
							if(e3 != null){
								accessFlg = false;
								
								accessDialog.Hide();
								
								//コールバックが登録されていたら、失敗した旨を返す
								if(callbackSendRank != null){
									returnSendRank.success = false;
									callbackSendRank(returnSendRank);
								}
								accessFlg = false;
							}
							else {

								// Day of the month in the shifted server time; it picks which
								// "Ndays" column receives the record.
								int nowDay = nowDateTime.Day;
								
								//存在しない場合
								if(rankList.Count == 0)
								{
									NCMB.NCMBObject rank = new NCMB.NCMBObject("ChallengeRanking");
									
									//項目を作成
									rank[FIELD_CREATOR_ID] = creatorId;
									rank[FIELD_USER_NAME] = userName;
									rank[FIELD_COUNTRY] = country;
									rank[FIELD_MONTH] = nowDateMonthString;
									rank[FIELD_BALL] = ball;

									// A new month row gets all 31 day columns: today's holds the
									// record and the rest hold DEFAULT_RECORD, which the ranking
									// queries skip.
									for (int i = 1; i <= 31; ++i){
										if(i == nowDay){
											rank[i + FIELD_DAYS] = record;
										}
										else{
											rank[i + FIELD_DAYS] = DEFAULT_RECORD;
										}
									}

									//保存を開始
									rank.SaveAsync((NCMB.NCMBException e5) => {
										
										if(e5 != null){
											if(callbackSendRank != null){
												returnSendRank.success = false;
												callbackSendRank(returnSendRank);
											}
											accessFlg = false;
											accessDialog.Hide();
										}
										else {
											accessFlg = false;
											if(autoHide)
												accessDialog.Hide();

											// The record is stored locally only after the server
											// save succeeds. GetRankAsync and isBestScore read
											// this local copy, and CheckRegistered sets
											// registeredFlg from it.
											SaveMyRankData(nowDateTimeString, userName, country, record);
											CheckRegistered(nowDateTimeString);

											//コールバックが登録されていたら、成功した旨を返す
											if(callbackSendRank != null){
												returnSendRank.success = true;
												callbackSendRank(returnSendRank);
											}
										}
									});
								}//存在しない場合終
								else
								{
									// This branch writes the record as given into today's column,
									// replacing any earlier value for that day; nothing here
									// compares it with the stored value.
									rankList[0][FIELD_CREATOR_ID] = creatorId;
									rankList[0][FIELD_USER_NAME] = userName;
									rankList[0][FIELD_COUNTRY] = country;
									rankList[0][nowDay + FIELD_DAYS] = record;
									rankList[0][FIELD_BALL] = ball;

									//万が一month情報がなければ保存しておく
									if(System.Convert.ToString(rankList[0][FIELD_MONTH]) != nowDateMonthString){
										rankList[0][FIELD_MONTH] = nowDateMonthString;
									}

									rankList[0].SaveAsync((NCMB.NCMBException e4) => {
										
										if(e4 != null){

											if(callbackSendRank != null){
												returnSendRank.success = false;
												callbackSendRank(returnSendRank);
											}
											accessFlg = false;
											accessDialog.Hide();
										}
										else {

											accessFlg = false;
											if(autoHide)
												accessDialog.Hide();

											SaveMyRankData(nowDateTimeString, userName, country, record);
											CheckRegistered(nowDateTimeString);

											//コールバックが登録されていたら、成功した旨を返す
											if(callbackSendRank != null){
												returnSendRank.success = true;
												callbackSendRank(returnSendRank);
											}
										}
									});
								}

							}
						});
						
					}
				});
			}
		});
	
	}

	/// <summary>
	/// ランキングを取得
	/// </summary>
	/// <param name="today">本日ならtrue</param>
	/// <param name="autoHide">自動で非表示とするか</param>
	void GetRankAsync(bool today, bool autoHide){
		
		//現在の時間を取得
		//クエリ作成
		NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>("NowTime");
		System.DateTime nowDateTime = new System.DateTime();
		string nowDateMonthString = "2016/01";
		string beforeDateMonthString = "2016/01";
		string nowDateTimeString = "2016/01/01";
		// The array is sized from maxRanking before the query. The query Limit is the same value
		// and bucketing only lowers count, so count never exceeds the array.
		returnGetRank.rankList = new RankData[returnServer.maxRanking];
		//検索実行
		query.FindAsync((List<NCMB.NCMBObject> objectList , NCMB.NCMBException e) => 
		                {
			if(e != null){
				accessFlg = false;
				
				accessDialog.Hide();
				
				//コールバックが登録されていたら、失敗した旨を返す
				if(callbackGetRank != null){
					returnGetRank.success = false;
					callbackGetRank(returnGetRank);
				}
				accessFlg = false;
				accessDialog.Hide();
			}
			else {
				
				//自動更新日を更新
				objectList[0]["field"] = 0;
				objectList[0].SaveAsync((NCMB.NCMBException e2) => {
					
					if(e2 != null){
						accessFlg = false;
						
						accessDialog.Hide();
						
						//コールバックが登録されていたら、失敗した旨を返す
						if(callbackGetRank != null){
							returnGetRank.success = true;//存在しないことも想定されるため
							callbackGetRank(returnGetRank);
						}
						
						accessFlg = false;
						accessDialog.Hide();
					}
					else {
						
						
						//現在時刻の更新
						nowDateTime = objectList[0].UpdateDate.Value.AddHours(9);
						
						//デバッグ編集中であれば待ち時間がすぐに経過するように修正
						if(debugTimeFlg)
							nowDateTime = nowDateTime.Add(debugTime);
						
						nowDateMonthString = GetMonthString(nowDateTime);

						// Month of the previous day; on the 1st of a month it differs from the
						// current month, which is why the yesterday query covers both months.
						beforeDateMonthString = GetMonthString(nowDateTime, false);
						// Key for the local record: today's date, or yesterday's when today is
						// false.
						nowDateTimeString = GetDateString(nowDateTime, today);


						//時間情報も更新しておく
						StartClock(nowDateTime);


						//クエリ作成
						NCMB.NCMBQuery<NCMB.NCMBObject> queryRank = null;

						//本日のデータ
						if(today){
							// Today's ranking looks at the current month's rows only. Yesterday's
							// ranking ORs the current and previous month, because on the 1st the
							// previous day's column lives in last month's rows.
							queryRank = new NCMB.NCMBQuery<NCMB.NCMBObject>("ChallengeRanking");
							
							//条件指定
							queryRank.WhereEqualTo(FIELD_MONTH, nowDateMonthString);
						}//前日のデータ
						else{
							//今月を参照
							NCMB.NCMBQuery<NCMB.NCMBObject> query1 = new NCMB.NCMBQuery<NCMB.NCMBObject>("ChallengeRanking");
							//条件指定
							query1.WhereEqualTo(FIELD_MONTH, nowDateMonthString);
							
							//先月も参照
							NCMB.NCMBQuery<NCMB.NCMBObject> query2 = new NCMB.NCMBQuery<NCMB.NCMBObject>("ChallengeRanking");
							//条件指定
							query2.WhereEqualTo(FIELD_MONTH, beforeDateMonthString);
							
							//リスト化して一括検索
							List<NCMB.NCMBQuery<NCMB.NCMBObject>> lists = new List<NCMB.NCMBQuery<NCMB.NCMBObject>>();
							lists.Add(query1);
							lists.Add(query2);

							queryRank = NCMB.NCMBQuery<NCMB.NCMBObject>.Or(lists);
						}

						queryRank.Limit = returnServer.maxRanking;
						// Day-of-month column to rank on. For yesterday it is the previous
						// calendar day; e.g. on the 1st of a 31-day month it is 31.
						int days = nowDateTime.Day;
						if(today == false)
							days = nowDateTime.AddDays(-1).Day;

						

						// Leaves out rows with no time that day. Times are fixed-width mm:ss.ff
						// text, so ascending text order is fastest first.
						queryRank.WhereNotEqualTo(days + FIELD_DAYS, DEFAULT_RECORD);
						queryRank.OrderByAscending(days + FIELD_DAYS);
						// Equal times are ordered by updateDate ascending.
						queryRank.AddAscendingOrder("updateDate");//同タイムの中からは最近プレイした人を検索する
						//BAN
						if(returnServer.banId != string.Empty)
							queryRank.WhereNotContainedIn(FIELD_CREATOR_ID, returnServer.banId.Split(','));
						
						//検索実行
						queryRank.FindAsync((List<NCMB.NCMBObject> rankList , NCMB.NCMBException e3) => {

							if(e3 != null){

								if(callbackGetRank != null){
									returnGetRank.success = false;
									callbackGetRank(returnGetRank);
								}
								accessFlg = false;
								accessDialog.Hide();
							}
							else {
								//自分のデータを更新
								RankData myRank = GetMyRankData(nowDateTimeString);

								//存在した場合
								if(rankList.Count != 0)
								{
									// The result is filled only when a callback is registered;
									// otherwise rankList stays at its defaults.
									if(callbackGetRank != null){
										returnGetRank.success = true;
										returnGetRank.count = rankList.Count;

										Debug.Log("before_count:" + returnGetRank.count);

										//最終的なランキング数と同じになるように合わせる（torando対応
										if(returnGetRank.count >= MAX_PLAYED_STAGE_LIST && returnGetRank.count < 200){
											returnGetRank.count = MAX_PLAYED_STAGE_LIST;
										}
										else if(returnGetRank.count >= 200 && returnGetRank.count < 300){
											returnGetRank.count = 200;
										}
										else if(returnGetRank.count >= 300 && returnGetRank.count < 400){
											returnGetRank.count = 300;
										}
										else if(returnGetRank.count >= 400 && returnGetRank.count < 500){
											returnGetRank.count = 400;
										}
										else if(returnGetRank.count >= 500){
											returnGetRank.count = 500;
										}

										Debug.Log("after_count:" + returnGetRank.count);

										// Fills places 1..count from the sorted rows. ball is
										// copied only when the row has it, so older rows leave it
										// at the default.
										for(int i = 0; i < returnGetRank.count; ++i){
											returnGetRank.rankList[i].index = i;
											returnGetRank.rankList[i].num = i + 1;
											returnGetRank.rankList[i].creatorId = System.Convert.ToString(rankList[i][FIELD_CREATOR_ID]);
											returnGetRank.rankList[i].userName = System.Convert.ToString(rankList[i][FIELD_USER_NAME]);
											returnGetRank.rankList[i].country = System.Convert.ToInt32(rankList[i][FIELD_COUNTRY]);
											returnGetRank.rankList[i].record = System.Convert.ToString(rankList[i][days + FIELD_DAYS]);
											
											//球の認証は合わない場合があるので
											if(rankList[i].CheckIsDataAvailable(FIELD_BALL)){
												returnGetRank.rankList[i].ball = System.Convert.ToString(rankList[i][FIELD_BALL]);
											}
											
										}
									}

									//自分の記録が存在しなかったら(別端末でのデータが存在するかというのもチェックする)
									if(myRank.record == DEFAULT_RECORD){

										if(autoHide)
											accessDialog.Hide();
										//コールバックが登録されていたら、成功した旨を返す
										if(callbackGetRank != null){
											returnGetRank.success = true;
											// With no local record for the date, the player's
											// place is reported as -1 and only locally stored name
											// and country are returned.
											returnGetRank.myRank.num = -1;
											returnGetRank.myRank.creatorId = creatorId;
											returnGetRank.myRank.userName = myRank.userName;
											returnGetRank.myRank.country = myRank.country;
											returnGetRank.myRank.record = myRank.record;
											returnGetRank.myRank.ball = myRank.ball;
											callbackGetRank(returnGetRank);
											accessFlg = false;
										}

										Debug.Log("myRank.record:" + myRank.record);
										accessFlg = false;
										return;
									}

									//存在する場合は、ランキングの更新をチェック
									bool existFlg = false;
									// Searches the whole array; unfilled entries have a null
									// creatorId, so they never match.
									for(int i = 0; i < returnGetRank.rankList.Length; ++i){
										if(returnGetRank.rankList[i].creatorId == creatorId){
											returnGetRank.myRank.num = i + 1;
											existFlg = true;
											break;
										}
									}
									
									//自分はいたのでそのままコールバック
									if(existFlg){
										
										if(autoHide)
											accessDialog.Hide();

										if(callbackGetRank != null){
											returnGetRank.success = true;
											returnGetRank.myRank.creatorId = creatorId;
											returnGetRank.myRank.userName = myRank.userName;
											returnGetRank.myRank.country = myRank.country;
											returnGetRank.myRank.record = myRank.record;
											callbackGetRank(returnGetRank);
											accessFlg = false;	
										}

										accessFlg = false;
										return;
										
									}//自分がいない
									else{

										//自分の記録よりも早さの上なものの数を取得
										//クエリ作成
										NCMB.NCMBQuery<NCMB.NCMBObject> findMyRank = new NCMB.NCMBQuery<NCMB.NCMBObject>("ChallengeRanking");
										
										//条件指定
										findMyRank.WhereNotEqualTo(days + FIELD_DAYS, DEFAULT_RECORD);
										// If the player is outside the returned list, their place
										// is the number of faster records for that day plus one;
										// e.g. 42 faster → place 43. This count filters on a
										// single month.
										findMyRank.WhereLessThan(days + FIELD_DAYS, myRank.record);
										findMyRank.WhereEqualTo(FIELD_MONTH, today ? nowDateMonthString : beforeDateMonthString);
										//BAN
										if(returnServer.banId != string.Empty)
											findMyRank.WhereNotContainedIn(FIELD_CREATOR_ID, returnServer.banId.Split(','));
										
										//数のみを取得
										findMyRank.CountAsync((int count , NCMB.NCMBException e4) => {
											//検索実行
											if(e4 != null){
												if(callbackGetRank != null){
													returnGetRank.success = false;
													callbackGetRank(returnGetRank);
												}
												accessDialog.Hide();
											}
											else {

												if(autoHide)
													accessDialog.Hide();

												if(callbackGetRank != null){
													returnGetRank.success = true;
													// Unlike the branch at 2484, this result also copies
													// the locally stored ball.
													returnGetRank.myRank.num = count + 1;
													returnGetRank.myRank.creatorId = creatorId;
													returnGetRank.myRank.userName = myRank.userName;
													returnGetRank.myRank.country = myRank.country;
													returnGetRank.myRank.record = myRank.record;
													returnGetRank.myRank.ball = myRank.ball;
													callbackGetRank(returnGetRank);

													accessFlg = false;
												}
												accessFlg = false;
											}
										});

										accessFlg = false;
									}
								}//存在した場合終
								else//存在しない場合 
								{

									if(autoHide)
										accessDialog.Hide();
									
									//自信の情報がきっちり保存できているかの確認
									if(callbackGetRank != null){
										// No one has a time for the day: success with count 0, and
										// the player's place stays at the -1 set by Init.
										returnGetRank.success = true;
										returnGetRank.count = rankList.Count;
										returnGetRank.success = true;
										returnGetRank.myRank.creatorId = creatorId;
										returnGetRank.myRank.userName = myRank.userName;
										returnGetRank.myRank.country = myRank.country;
										returnGetRank.myRank.record = myRank.record;
										returnGetRank.myRank.ball = myRank.ball;
										callbackGetRank(returnGetRank);
										
										accessFlg = false;
									}


									accessFlg = false;
								}
							}
						});
					}
				});
			}
		});


	}

	/// <summary>
	/// 時間を取得
	/// </summary>
	void RetryTimeAsync(bool autoHide){

		//現在の時間を取得
		//クエリ作成
		NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>("NowTime");
		System.DateTime nowDateTime = new System.DateTime();
		string nowDateTimeString = "2016/01/01";
		//検索実行
		query.FindAsync((List<NCMB.NCMBObject> objectList , NCMB.NCMBException e) => 
		                {
			if(e != null){
				

				//コールバックが登録されていたら、失敗した旨を返す
				if(callbackTime != null){
					returnTime.success = false;
					callbackTime(returnTime);
				}
				accessFlg = false;
				accessDialog.Hide();
			}
			else {
				
				//自動更新日を更新
				objectList[0]["field"] = 0;
				objectList[0].SaveAsync((NCMB.NCMBException e2) => {
					
					if(e2 != null){

						//コールバックが登録されていたら、失敗した旨を返す
						if(callbackTime != null){
							returnTime.success = false;
							callbackTime(returnTime);
						}
						
						accessFlg = false;
						accessDialog.Hide();
					}
					else {
						
						//現在時刻の更新
						nowDateTime = objectList[0].UpdateDate.Value.AddHours(9);

						//デバッグ編集中であれば待ち時間がすぐに経過するように修正
						if(debugTimeFlg)
							nowDateTime = nowDateTime.Add(debugTime);

						nowDateTimeString = GetDateString(nowDateTime);


						//時間情報も更新しておく
						StartClock(nowDateTime);

						accessFlg = false;
						if(autoHide)
							accessDialog.Hide();

						//コールバックが登録されていたら、成功した旨を返す
						if(callbackTime != null){
							
							returnTime.success = true;

							//チャレンジ判定のチェック、日が変わっていない場合
							if(nowChallengeStage == nowDateTimeString){
								returnTime.switchStage = false;//ステージ切り替え判定フラグ
							}
							else{
								returnTime.switchStage = true;//ステージ切り替え判定フラグ
							}

							callbackTime(returnTime);
						}
					}
				});
			}
		});

	}

	/// <summary>
	/// サーバーから情報を取得
	/// </summary>
	/// <param name="autoHide">自動で非表示とするか</param>
	void GetServerAsync(bool autoHide){
		
		//サーバー情報を取得
		//クエリ作成
		NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>("ServerData");
		System.DateTime nowDateTime = new System.DateTime();
		string yesterdayDateTimeString = "2016/01/01";
		//検索実行
		query.FindAsync((List<NCMB.NCMBObject> objectList , NCMB.NCMBException e) => 
		                {
			if(e != null){

				if(callbackServer != null){
					returnServer.success = false;
					callbackServer(returnServer);
				}
				accessFlg = false;
				accessDialog.Hide();
			}
			else {
				
				//自動更新日を更新
				objectList[0]["field"] = 0;
				objectList[0].SaveAsync((NCMB.NCMBException e2) => {
					
					if(e2 != null){
						//コールバックが登録されていたら、失敗した旨を返す
						if(callbackServer != null){
							returnServer.success = false;
							callbackServer(returnServer);
						}
						
						accessFlg = false;
						accessDialog.Hide();
					}
					else {


						if(autoHide)
							accessDialog.Hide();
						//サーバー情報の取得（バージョンの確認）
						{
							returnServer.success = true;
							// Version numbers read from the first ServerData row; the same row's
							// update time also syncs the clock.
							returnServer.android = System.Convert.ToInt32(objectList[0]["android"]);
							returnServer.ios = System.Convert.ToInt32(objectList[0]["iOS"]);

							string temp = System.Convert.ToString(objectList[0]["message"]);
							// The message holds two texts separated by '/': the first is used
							// unless Define.IsEnglishLanguage() is true, and then the second.
							string[] data = temp.Split('/');
							if(!Define.IsEnglishLanguage()){
								returnServer.message = data[0];
							}
							else{
								returnServer.message = data[1];
							}
							
							returnServer.state = System.Convert.ToInt32(objectList[0]["status"]);
							returnServer.maxRanking = System.Convert.ToInt32(objectList[0]["maxRanking"]);
							returnServer.yesterdayRankNum = -1;
							// Stored for GetRankAsync, which splits it on commas to exclude those
							// creators.
							returnServer.banId = System.Convert.ToString(objectList[0][BAN_ID]);

							//現在時刻の更新
							nowDateTime = objectList[0].UpdateDate.Value.AddHours(9);

							//デバッグ編集中であれば待ち時間がすぐに経過するように修正
							if(debugTimeFlg)
								nowDateTime = nowDateTime.Add(debugTime);

							// Yesterday's place is looked up only when a local record for
							// yesterday exists and GetRewardFlg says the reward for that day
							// hasn't been taken. Otherwise the callback fires with
							// yesterdayRankNum still -1.
							yesterdayDateTimeString = GetDateString(nowDateTime, false);
							
							
							//時間情報も更新しておく
							StartClock(nowDateTime);

							//もしも昨日データを登録していなかったらランキングを取得する理由もないので返す
							//報酬をもらっていたら返す
							if(!CheckRegisteredYesterday(nowDateTime) || !GetRewardFlg(yesterdayDateTimeString)){
								if(!CheckRegisteredYesterday(nowDateTime))
									Debug.Log("昨日は登録していない");

								if(!GetRewardFlg(yesterdayDateTimeString))
									Debug.Log("既に報酬を受け取っている ");

								if(callbackServer != null)
									callbackServer(returnServer);
								accessFlg = false;
								return;
							}
							
						}

						string nowDateMonthString = "2016/01";
						string beforeDateMonthString = "2016/01";

						nowDateMonthString = GetMonthString(nowDateTime, true);
						beforeDateMonthString = GetMonthString(nowDateTime, false);

						//クエリ作成
						NCMB.NCMBQuery<NCMB.NCMBObject> query2;
						NCMB.NCMBQuery<NCMB.NCMBObject> query3 = new NCMB.NCMBQuery<NCMB.NCMBObject>("ChallengeRanking");
						
						//条件指定
						query3.WhereEqualTo(FIELD_MONTH, nowDateMonthString);
						
						//先月も参照
						NCMB.NCMBQuery<NCMB.NCMBObject> query4 = new NCMB.NCMBQuery<NCMB.NCMBObject>("ChallengeRanking");
						//条件指定
						query4.WhereEqualTo(FIELD_MONTH, beforeDateMonthString);
						
						//リスト化して一括検索
						List<NCMB.NCMBQuery<NCMB.NCMBObject>> lists = new List<NCMB.NCMBQuery<NCMB.NCMBObject>>();
						lists.Add(query3);
						lists.Add(query4);
						
						query2 = NCMB.NCMBQuery<NCMB.NCMBObject>.Or(lists);


						
						// The player's own time for yesterday comes from PlayerPrefs, and the
						// server count compares against it.
						RankData myRank = GetMyRankData(GetDateString(nowDateTime, false));
						//一日前加算した日を算出
						System.DateTime datetimeTemp = nowDateTime.AddDays(-1);
						int days = datetimeTemp.Day;
						
						
						
						query2.WhereNotEqualTo(days + FIELD_DAYS, DEFAULT_RECORD);
						// Counts records faster than the player's for yesterday across both
						// months; place = count + 1.
						query2.WhereLessThan(days + FIELD_DAYS, myRank.record);
						
						//数のみを取得
						query2.CountAsync((int count , NCMB.NCMBException e4) => {
							//検索実行
							if(e4 != null){
								if(callbackServer != null){
									returnServer.success = false;
									callbackServer(returnServer);
								}
								accessFlg = false;
								accessDialog.Hide();
							}
							else {
								if(autoHide)
									accessDialog.Hide();

								returnServer.success = true;
								returnServer.yesterdayRankNum = count + 1;
								if(callbackServer != null){
									callbackServer(returnServer);
									accessFlg = false;
									Debug.Log("yesterdayRankNum:-----------" + returnServer.yesterdayRankNum);
								}
								accessFlg = false;
							}
						});
					}
				});
			}
		});
	}

	/// <summary>
	/// サポートを受け取る
	/// </summary>
	/// <param name="autoHide">自動で非表示とするか</param>
	void SupportAsync(bool autoHide){
		
		NCMB.NCMBQuery<NCMB.NCMBObject> supportQuery = new NCMB.NCMBQuery<NCMB.NCMBObject>("Support");
		
		//条件指定
		supportQuery.Limit = 1;
		supportQuery.WhereEqualTo(FIELD_CREATOR_ID, creatorId);
		supportQuery.OrderByAscending("updateDate");
		
		//検索実行
		supportQuery.FindAsync((List<NCMB.NCMBObject> objectList , NCMB.NCMBException e) => 
		                       {
			if(e != null){
				accessFlg = false;
				
				accessDialog.Hide();
				
				//コールバックが登録されていたら、失敗した旨を返す
				if(callbackSupport != null){
					returnSupport.success = false;
					returnSupport.point = 0;
					callbackSupport(returnSupport);
				}
				
			}
			else 
			{
				
				//存在した場合
				if(objectList.Count != 0){
					// Negative or zero points are reported as 0.
					int point = System.Convert.ToInt32(objectList[0][FIELD_POINT]);
					if(point <= 0){
						returnSupport.point = 0;
					}
					else{
						returnSupport.point = point;
					}
					// The server value is zeroed and saved before success is reported, so the
					// points are paid out only once. If the save fails, 0 points are reported.
					objectList[0][FIELD_POINT] = 0;
					objectList[0].SaveAsync((NCMB.NCMBException e2) => {
						
						if(e2 != null){
							accessFlg = false;
							
							accessDialog.Hide();
							
							//コールバックが登録されていたら、失敗した旨を返す
							if(callbackSupport != null){
								returnSupport.success = false;
								returnSupport.point = 0;
								callbackSupport(returnSupport);
							}
						}
						else {
							
							if(autoHide)
								accessDialog.Hide();
							
							if(callbackSupport != null){
								returnSupport.success = true;
								callbackSupport(returnSupport);
								accessFlg = false;
							}
							accessFlg = false;
						}
					});

				}//サーバからデータがDeleteされている場合
				else{
					if(autoHide)
						accessDialog.Hide();
					
					if(callbackSupport != null){
						returnSupport.success = true;
						returnSupport.point = 0;
						callbackSupport(returnSupport);
						accessFlg = false;
					}
					accessFlg = false;

				}
			}
		});
	}

	/// <summary>
	/// ランダムIDを作成する
	/// </summary>
	/// <returns>The identifier.</returns>
	private static string GenerateId(int length)
	{      
		const string chars = "123456789abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ" ;
		
		StringBuilder builder = new StringBuilder(length);
		RandomNumberGenerator rng = RandomNumberGenerator.Create();
		byte[] buffer = new byte[1];
		// Rejection sampling: 256 % 57 = 28, so limit = 228. Bytes 228–255 are discarded, because
		// keeping them would make the first 28 characters more likely than the rest; the kept
		// bytes cover each character exactly 4 times.
		int limit = 256 - (256 % chars.Length);
		while (builder.Length < length)
		{
			rng.GetBytes(buffer);
			if (buffer[0] >= limit)
			{
				continue;
			}
			int index = buffer[0] % chars.Length ;
			char c = chars[index] ;
			builder.Append(c);
		}
		
		return builder.ToString();
	}

	/// <summary>
	/// クリア率を求めるため
	/// </summary>
	/// <returns>クリア率</returns>
	/// <param name="play_num">総プレイ回数</param>
	/// <param name="clear_num">総クリア回数</param>
	public static float CheckClearRate(long play_num, long clear_num){
		//0の場合は0を返す
		if(play_num <= 0 || clear_num <= 0){
			// Zero plays or zero clears both give 0, which also keeps the division away from zero.
			return 0;
		}

		float play_num_f = (float)play_num;
		float clear_num_f = (float)clear_num;
		
		// Example: 3 clears out of 12 plays → 0.25 × 100 = 25.
		float play_rate = clear_num_f / play_num_f;
		play_rate *= 100f;

		return play_rate;
	}

	//アクセス中フラグを取得
	public bool GetAccessFlg(){
		return accessFlg;
	}

	//モードの取得
	public FIND_MODE GetFindMode(){
		return findMode;
	}

	//おすすめ判定
	public bool isRecommendedCheck(){

		bool isRecommended = false;

		// A new set is built on every call, so the cost grows with the list size; the result is
		// the same as a direct list lookup.
		HashSet<string> recommendStageHash = new HashSet<string>();
		for (int j = 0; j < recommendStageList.Count; ++j){
			recommendStageHash.Add(recommendStageList[j]);
		}

		if(recommendStageHash.Contains(otherStageData.stageId)){
			isRecommended = true;
		}

		return isRecommended;
	}

	//おすすめの最大値を取得
	public int GetRecommendMaxNum(){
		return MAX_RECOMMEND_STAGE_LIST;
	}

	//おすすめリストのステージを取得
	public int GetRecommendNum(){
		return recommendStageList.Count;
	}

	//おすすめリストの上限数を取得
	public int GetmyListNum(){
		return myListNum;
	}

	//おすすめリストの現在のインデックスを取得
	public int GetRecommendIndex(){
		
		// Number of favorites already shown in this cycle; e.g. 10 favorites with 7 still in the
		// cycle → 3.
		int returnNum = GetRecommendNum() - recommendStageTimeList.Count;

		return returnNum;
	}

	//アクセスダイアログを閉じる
	public void HideDialog(){
		accessDialog.Hide();
	}

	//アクセスダイアログの位置をずらす
	public void ShiftDialog(){
		// Moves the dialog only when AdManager.IsAvailablAdFlg is set.
		if(AdManager.IsAvailablAdFlg)
			accessDialog.Shift();
	}

	/// <summary>
	/// 月の文字列を取得
	/// </summary>
	/// <returns>月</returns>
	private string GetMonthString(System.DateTime dateTime, bool today = true){
		
		if(!today){
			dateTime = dateTime.AddDays(-1);
		}
		
		// With today = false it formats the previous day's month, so at the start of a month it
		// returns last month.
		return dateTime.ToString("yyyy/MM");
	}

	/// <summary>
	/// 日の文字列を取得
	/// </summary>
	/// <returns>日</returns>
	private string GetDateString(System.DateTime dateTime, bool today = true){

		if(!today){
			dateTime = dateTime.AddDays(-1);
		}

		// With today = false it gives yesterday's date. These strings key PlayerPrefs records and
		// are compared by exact text.
		return dateTime.ToString("yyyy/MM/dd");
	}

	/// <summary>
	/// Produces the same output as GetDateString; it is used for the date of a new ChallengeStage
	/// row.
	/// </summary>
	private string DateToString(System.DateTime dateTime, bool today = true){
		if(!today){
			dateTime = dateTime.AddDays(-1);
		}
		
		return dateTime.ToString("yyyy/MM/dd");
	}

	//クロックを開始
	void StartClock(System.DateTime nowTime){
		// Each server sync restarts the clock from the server time. FixedUpdate then adds real
		// elapsed seconds to startClockTime.
		startClockFlg = true;
		startClockTime = nowTime;
		clockTime = nowTime;
		startRealTime = Time.realtimeSinceStartup;

		//スタミナを回復させる
		StaminaDamage();
	}

	//クロックを取得
	public System.DateTime GetClock(){
		return clockTime;
	}

	/// <summary>
	/// 自分のランキングのデータを保存
	/// </summary>
	private void SaveMyRankData(string date, string name, int country, string record){
		// Per-day keys hold the player's own submitted name, country and time. No PlayerPrefs.Save
		// call is made here.
		PlayerPrefs.SetString("DEFINE_MY_NAME_"+date, name);
		PlayerPrefs.SetInt("DEFINE_MY_COUNTRY_"+date, country);
		PlayerPrefs.SetString("DEFINE_MY_RECORD_"+date, record);
	}

	/// <summary>
	/// 自分のランキングのデータを取得
	/// </summary>
	private RankData GetMyRankData(string date){
		RankData result = new RankData();
		result.userName = PlayerPrefs.GetString("DEFINE_MY_NAME_"+date);
		result.country = PlayerPrefs.GetInt("DEFINE_MY_COUNTRY_"+date);
		// A missing record comes back as DEFAULT_RECORD, which callers read as "no record on this
		// device".
		result.record = PlayerPrefs.GetString("DEFINE_MY_RECORD_"+date, DEFAULT_RECORD);
		return result;
	}

	//受け取ったフラグを保存
	public void SetRewardFlg(){
		// Marks yesterday, relative to clockTime, as rewarded; GetServerAsync then skips the
		// yesterday-place lookup for that day.
		string day = GetDateString(clockTime, false);
		
		PlayerPrefs.SetInt("DEFINE_REWARD_"+day, 1);
		PlayerPrefs.Save();
	}

	//昨日の受け取っていない報酬を取得
	private bool GetRewardFlg(string date){
		
		bool flg = false;
		
		// Returns true when the reward has NOT been taken yet, i.e. when no flag is stored for
		// that date.
		if(PlayerPrefs.GetInt("DEFINE_REWARD_"+date, 0) == 0){
			flg = true;
		}
		
		
		return flg;
	}


	//今日のデータを既に登録しているか
	System.DateTime nextDay = new System.DateTime();
	private void CheckRegistered(string date){

		// registeredFlg shows whether a record for the given day is stored on this device.
		if(PlayerPrefs.GetString("DEFINE_MY_RECORD_"+date, DEFAULT_RECORD) == DEFAULT_RECORD){
			registeredFlg = false;
		}
		else{
			registeredFlg = true;
		}


		// Parses the yyyy/MM/dd string and keeps the following midnight as nextDay.
		System.DateTime tempTime = System.DateTime.Parse(date);

		//次の日にちを保存
		nextDay = new System.DateTime(tempTime.Year, tempTime.Month, tempTime.Day);
		nextDay = nextDay.AddDays(1);
	}
	
	//昨日のデータを既に登録しているか
	private bool CheckRegisteredYesterday(System.DateTime dateTime){
		
		bool flg = true;
		string yesterday = GetDateString(dateTime, false);

		if(PlayerPrefs.GetString("DEFINE_MY_RECORD_"+yesterday, DEFAULT_RECORD) == DEFAULT_RECORD){
			flg = false;
		}
		
		return flg;
	}
	
	//登録フラグを取得
	public bool GetRegisteredFlg(){
		return registeredFlg;
	}
	
	//次の日まで残り時間の表示
	public System.TimeSpan GetTimeLeft(){
		// Time from the synced clock to the next midnight, clamped at zero once that midnight has
		// passed.
		System.TimeSpan timeLeft = nextDay - clockTime;
		
		if(timeLeft < new System.TimeSpan(0,0,0)){
			timeLeft = new System.TimeSpan(0,0,0);
		}
		
		return timeLeft;
	}

	//もっとも早い記録かどうか判定（現在のもの）
	public bool isBestScore(string score){
		bool flg = false;

		//保存されている記録を取得
		string myBestScore = PlayerPrefs.GetString("DEFINE_MY_RECORD_" + nowChallengeStage, DEFAULT_RECORD);

		//何も保存されていなければ必ず返す
		if(myBestScore == DEFAULT_RECORD){
			// With no stored record any score is a new best.
			return true;
		}

		//大小関係を調べる
		if(score.CompareTo(myBestScore) < 0){
			// Text comparison of fixed-width mm:ss.ff times; e.g. "00:59.10" sorts before
			// "01:00.00", so a smaller string is a faster time.
			flg = true;
		}

		return flg;
	}

	public int StaminaHeal(){
		
		// Returns 0 until StaminaDamage has started heal timing.
		if(!startHealFlg){
			return 0;
		}

		int heal = 0;

		//日が変わったら回復できる状態になる
		string dayString = PlayerPrefs.GetString(DEFINE_CHALLENGE_PLAY_DAY, new System.DateTime().ToString());
		// The first call on a new clock day stores that day and returns
		// StageEditDataManager.EDIT_LOCK_START_NUM, without counting elapsed intervals.
		if(dayString != GetDateString(clockTime)){
			PlayerPrefs.SetString(DEFINE_CHALLENGE_PLAY_DAY, GetDateString(clockTime));

			heal = StageEditDataManager.EDIT_LOCK_START_NUM;

			return heal;

		}


		//時間を計算
		System.TimeSpan timeSpan = clockTime - startHealTime;


		//回復に１０分かかる
		double tempNum = timeSpan.TotalSeconds / healTimeSpan.TotalSeconds;//秒で換算
		
		//小数点以下を切り捨て
		heal = (int)tempNum;

		// heal is the number of whole 10-minute intervals since startHealTime; e.g. 25 minutes →
		// 2. A clock earlier than startHealTime gives a negative value, clamped to 0.
		if(heal < 0){
			heal = 0;
		}
		
		return heal;
	}

	//スタミナ回復
	public void StaminaHealed(int heal, bool maxFlg){
		
		if(!startHealFlg){
			return;
		}


		//回復に１０分かかる
		startHealTime = startHealTime.AddSeconds(healTimeSpan.TotalSeconds * heal);

			
		// The start moves forward only by the intervals used, so leftover time carries over; e.g.
		// 25 minutes elapsed, heal 2 → moved 20 minutes, 5 remain. maxFlg stops timing and stores
		// the default-DateTime marker.
		if(maxFlg){
			startHealFlg = false;
			PlayerPrefs.SetString(DEFINE_START_HEAL_TIME, new System.DateTime().ToString());
		}
		else{
			PlayerPrefs.SetString(DEFINE_START_HEAL_TIME, startHealTime.ToString());
		}
		
	}
	
	//ダメージを与えて、時間計測を開始する
	public void StaminaDamage(){
		startHealFlg = true;
		// The default DateTime's ToString marks "not running". Timing then starts at the current
		// clock; otherwise a stored start is resumed, so heal progress survives restarts.
		string str = PlayerPrefs.GetString(DEFINE_START_HEAL_TIME, new System.DateTime().ToString());
		if(str == (new System.DateTime()).ToString()){
			startHealTime = clockTime;
			PlayerPrefs.SetString(DEFINE_START_HEAL_TIME, startHealTime.ToString());
		}
		else{
			startHealTime = System.DateTime.Parse(PlayerPrefs.GetString(DEFINE_START_HEAL_TIME, new System.DateTime().ToString()));
		}
	}

	/// <summary>
	/// With _flg true the dialog is shown, shifted first when _shift is true; with _flg false it is
	/// hidden.
	/// </summary>
	public void ShowAccessDialog(bool _flg, bool _shift = false){
		if(_flg){
			if(_shift){
				accessDialog.Shift();
			}
			accessDialog.Show();
		}
		else{
			accessDialog.Hide();
		}
	}

	//ユーザーIDを取得
	public string GetUserId(){
		return creatorId;
	}

	//ベストタイム以下かの判定
	public bool isBestTime(string _time){
		bool flg = false;
		Debug.Log("StageBestTime:" + StageBestTime);
		Debug.Log("_time:" + _time);


		if( _time == DEFAULT_RECORD){
			return false;
		}
		else if( StageBestTime == DEFAULT_RECORD){
			return true;
		}
		else{
			// Both strings must be mm:ss.ff with minutes 00–59, or ParseExact throws. The two
			// parse to times on the same date, so comparing them compares durations.
			System.DateTime dtNow = System.DateTime.ParseExact(StageBestTime, "mm:ss.ff", null);
			System.DateTime dtNext = System.DateTime.ParseExact(_time, "mm:ss.ff", null);

			//earlier
			if(dtNow > dtNext){
				flg = true;
			}
		}

		return flg;
	}

	//ベストタイム以下かの判定（現在のベストタイム）
	public bool isBestTimeNowData(string _time){
		bool flg = false;

		if( _time == DEFAULT_RECORD){
			return false;
		}
		else if( NowStageBestTime == DEFAULT_RECORD){
			return true;
		}
		else{
			// Same rule as isBestTime, measured against NowStageBestTime instead of the server
			// value taken at load.
			System.DateTime dtNow = System.DateTime.ParseExact(NowStageBestTime, "mm:ss.ff", null);
			System.DateTime dtNext = System.DateTime.ParseExact(_time, "mm:ss.ff", null);
			
			//earlier
			if(dtNow > dtNext){
				flg = true;
			}
		}
		
		return flg;
	}

	public void UpdateNowBestTime(string _time){
		// NowStageBestTime changes only when isBestTime accepts the time, i.e. when it beats
		// StageBestTime.
		if(isBestTime(_time)){
			NowStageBestTime = _time;
			Debug.Log("ベストタイム更新:" + _time);
		}
	}
}

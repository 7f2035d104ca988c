/*
 * エディットモードのデータ
 * モード、初回フラグ、自分のステージ枠（88枠、1ページ4枠）、プレイ中のステージ、ハート、ランキング登録名と国旗、色
 *
 * ステージテキスト（ConvertEditStageDataが読む、エディタが書く）
 *   "背景色,ステージバージョン" の後に、オブジェクトごとに "/横,縦,オブジェクト番号,拡大数,回転数"
 *   例 "0,2/1,1,0,0,0/4,4,1,0,0"（オブジェクトなしは "0,2"、objDataはnull）
 *   横・縦はグリッドのマス（左上から右・下へ）、拡大数・回転数はObjExpand・ObjRotation(90度)の回数
 *   オブジェクト番号 0 はボール、1 はゴールスイッチ
 */
using UnityEngine;

public static class StageEditDataManager
{
	public enum EDHIT_MODE
	{
		NONE,			// 通常のチャレンジ
		TEST,			// テストプレイ
		RANDOM,
		RECOMMENDED,
		EASY,
		HARD,
		NEW,
		MYLIST,
		SEARCH,
		CHALLENGE,		// 今日の挑戦
	}

	public struct ObjData
	{
		public int h;
		public int v;
		public int objNo;
		public int scaling;
		public int rot;
	}

	public struct EditStageData
	{
		public ObjData[] objData;		// オブジェクトなしはnull
		public int backColor;
		public int stageVersion;
	}

	// ボールとゴールスイッチだけのステージ
	public const string DEF_EDIT_STAGE = "0,2/1,1,0,0,0/4,4,1,0,0";

	public const int EDIT_STAGE_PAGE_NUM = 22;			// 1ページ4枠、88枠
	public const int EDIT_STAGE_LOCK_NO = 4;			// 最初から解放されている枠数（1ページ目）
	public const int STAGE_UNLOCK_NEED_POINT = 1000;
	public const int CHALLENGE_HEART_MAX = 5;			// HeartListManagerのハートの数
	public const int EDIT_LOCK_START_NUM = CHALLENGE_HEART_MAX;	// 日付が変わった時の回復数（全回復）
	public const int RETRY_NEED_POINT = 100;
	public const int RANKING_BOADER = 100;				// この順位までランキング報酬
	public const int RANKING_REWARD_POINT = 1000;
	public const int NATIONAL_FLAG_NUM = 200;			// 1行5つ
	private const int HS_VIDEO_AD_CONFI_MAX = 3;		// ハート不足時に動画をすすめる回数

	// ブロック・背景・エフェクトの色（同じ番号で使う。3は英語版の色）
	public static readonly Color[] BLOCK_COLOR = new Color[] {
		Color.white,
		new Color( 1f, 0.6f, 0.7f, 1f ),
		new Color( 1f, 0.85f, 0.3f, 1f ),
		new Color( 0.09f, 1f, 0.96f, 1f ),
		new Color( 0.612f, 0.612f, 0.612f, 1f ),
		new Color( 0.3f, 0.3f, 0.3f, 1f ),
	};
	public static readonly Color[] BACK_COLOR = new Color[] {
		new Color( 0.2f, 0.2f, 0.25f, 1f ),
		new Color( 0.35f, 0.15f, 0.2f, 1f ),
		new Color( 0.35f, 0.3f, 0.1f, 1f ),
		new Color( 0.0784f, 0.6274f, 0.5882f, 1f ),
		new Color( 0.1f, 0.1f, 0.1f, 1f ),
		new Color( 0.9f, 0.9f, 0.9f, 1f ),
	};
	public static readonly Color[] EFFECT_COLOR = new Color[] {
		Color.white,
		new Color( 1f, 0.5f, 0.6f, 1f ),
		new Color( 1f, 0.9f, 0.4f, 1f ),
		new Color( 0.5f, 1f, 1f, 1f ),
		new Color( 0.8f, 0.8f, 0.8f, 1f ),
		new Color( 0.5f, 0.5f, 0.5f, 1f ),
	};

	private const string PREF_OPEN_EDIT_MODE = "EDIT_OPEN_EDIT_MODE";
	private const string PREF_OPEN_CHALLENGE_MODE = "EDIT_OPEN_CHALLENGE_MODE";
	private const string PREF_OPEN_STAGE_EDIT = "EDIT_OPEN_STAGE_EDIT";
	private const string PREF_UNLOCK = "EDIT_STAGE_UNLOCK_";
	private const string PREF_NAME = "EDIT_STAGE_NAME_";
	private const string PREF_DATA = "EDIT_STAGE_DATA_";
	private const string PREF_SAME_UPLOAD = "EDIT_STAGE_SAME_UPLOAD_";
	private const string PREF_PLAY_COUNT = "EDIT_PLAY_COUNT";
	private const string PREF_HEART = "EDIT_HEART_NUM";
	private const string PREF_HS_VIDEO_AD_CONFI = "EDIT_HS_VIDEO_AD_CONFI";
	private const string PREF_USER_NAME = "EDIT_USER_NAME";
	private const string PREF_NATIONAL_FLAG = "EDIT_NATIONAL_FLAG";

	private static EDHIT_MODE mEditMode = EDHIT_MODE.NONE;
	private static int mEditPageNo;
	private static int mEditStageNo;

	// プレイ中のステージ
	private static string mStageData = string.Empty;
	private static string mStageName = string.Empty;
	private static string mStageId = string.Empty;
	private static string mClearPercent = "0.00";
	private static string mWorldRecord = Challenge_Data.DEFAULT_TIME;
	private static int mStagePlayNum;

	//--- モード ---
	public static EDHIT_MODE GetEditModeType() { return mEditMode; }
	public static void SetEditModeType( EDHIT_MODE _mode ) { mEditMode = _mode; }
	public static bool CheckEditModeType( EDHIT_MODE _mode ) { return mEditMode == _mode; }

	//--- 初回フラグ ---
	public static bool IsOpenEditMode() { return PlayerPrefs.GetInt( PREF_OPEN_EDIT_MODE, 0 ) == 1; }
	public static void OpenEditMode( bool _flg ) { SetInt( PREF_OPEN_EDIT_MODE, _flg ? 1 : 0 ); }
	public static bool IsOpenChallengeMode() { return PlayerPrefs.GetInt( PREF_OPEN_CHALLENGE_MODE, 0 ) == 1; }
	public static void OpenChallengeMode( bool _flg ) { SetInt( PREF_OPEN_CHALLENGE_MODE, _flg ? 1 : 0 ); }
	public static bool IsOpenStageEdit() { return PlayerPrefs.GetInt( PREF_OPEN_STAGE_EDIT, 0 ) == 1; }
	public static void OpenStageEdit() { SetInt( PREF_OPEN_STAGE_EDIT, 1 ); }

	//--- 自分のステージ枠 ---
	public static int GetEditPageNo() { return mEditPageNo; }
	public static void SetEditPageNo( int _no ) { mEditPageNo = _no; }
	public static int GetEditStageNo() { return mEditStageNo; }
	public static void SetEditStageNo( int _no ) { mEditStageNo = _no; }

	public static bool IsUnlockEditStage( int _no ) { return PlayerPrefs.GetInt( PREF_UNLOCK + _no, 0 ) == 1; }
	public static void UnlockEditStage( int _no, bool _flg ) { SetInt( PREF_UNLOCK + _no, _flg ? 1 : 0 ); }

	public static string GetEditStageNameBackUp( int _no ) { return PlayerPrefs.GetString( PREF_NAME + _no, string.Empty ); }
	public static void SetEditStageNameBackUp( int _no, string _name ) { SetString( PREF_NAME + _no, _name ); }
	public static string GetEditStageDataBackUp( int _no ) { return PlayerPrefs.GetString( PREF_DATA + _no, string.Empty ); }
	public static void SetEditStageDataBackUp( int _no, string _data ) { SetString( PREF_DATA + _no, _data ); }

	// アップロードしたものと同じか
	public static bool IsSameUploadStage( int _no ) { return PlayerPrefs.GetInt( PREF_SAME_UPLOAD + _no, 0 ) == 1; }
	public static void SetSameUploadStage( int _no, bool _flg ) { SetInt( PREF_SAME_UPLOAD + _no, _flg ? 1 : 0 ); }

	//--- プレイ中のステージ ---
	public static void SetEditStageData( string _data, string _name, string _id, string _clearPercent, string _worldRecord )
	{
		mStageData = _data;
		mStageName = _name;
		mStageId = _id;
		mClearPercent = _clearPercent;
		mWorldRecord = _worldRecord;
	}
	public static string GetEditStageData() { return mStageData; }
	public static string GetEditStageName() { return mStageName; }
	public static void SetEditStageName( string _name ) { mStageName = _name; }
	public static string GetEditStageId() { return mStageId; }
	public static string GetEditClearPercent() { return mClearPercent; }
	public static string GetEditWorldRecord() { return mWorldRecord; }
	public static void SetEditWorldRecord( string _record ) { mWorldRecord = _record; }

	// 同じステージを遊んだ回数（サーバーへ送る）
	public static void ResetEditStagePlayNum() { mStagePlayNum = 0; }
	public static void AddEditStagePlayNum() { mStagePlayNum++; }
	public static int GetEditStagePlayNum() { return mStagePlayNum; }

	// エディットステージをクリアした回数
	public static void AddPlayCount( int _num ) { SetInt( PREF_PLAY_COUNT, GetPlayCount() + _num ); }
	public static int GetPlayCount() { return PlayerPrefs.GetInt( PREF_PLAY_COUNT, 0 ); }

	//--- ハート ---
	public static int GetHeartNum() { return PlayerPrefs.GetInt( PREF_HEART, CHALLENGE_HEART_MAX ); }
	public static void SetHeartNum( int _num ) { SetInt( PREF_HEART, Mathf.Clamp( _num, 0, CHALLENGE_HEART_MAX ) ); }

	// ハート不足時に動画をすすめるか（断った回数で判定）
	public static bool IsHsVideoAdConfi() { return PlayerPrefs.GetInt( PREF_HS_VIDEO_AD_CONFI, 0 ) < HS_VIDEO_AD_CONFI_MAX; }
	public static void AddHsVideoAdConfiCnt() { SetInt( PREF_HS_VIDEO_AD_CONFI, PlayerPrefs.GetInt( PREF_HS_VIDEO_AD_CONFI, 0 ) + 1 ); }

	//--- ランキング登録 ---
	public static string GetUserName() { return PlayerPrefs.GetString( PREF_USER_NAME, string.Empty ); }
	public static void SetUserName( string _name ) { SetString( PREF_USER_NAME, _name ); }
	public static int GetNationalFlag() { return PlayerPrefs.GetInt( PREF_NATIONAL_FLAG, -1 ); }
	public static void SetNationalFlag( int _no ) { SetInt( PREF_NATIONAL_FLAG, _no ); }

	//--- ステージテキスト ---
	public static EditStageData ConvertEditStageData( string _stageData )
	{
		EditStageData data = new EditStageData();
		string[] part = _stageData.Split( '/' );
		string[] head = part[0].Split( ',' );
		data.backColor = int.Parse( head[0] );
		data.stageVersion = int.Parse( head[1] );
		if( part.Length > 1 ) {
			data.objData = new ObjData[part.Length - 1];
			for( int i = 1; i < part.Length; i++ ) {
				string[] val = part[i].Split( ',' );
				data.objData[i - 1].h = int.Parse( val[0] );
				data.objData[i - 1].v = int.Parse( val[1] );
				data.objData[i - 1].objNo = int.Parse( val[2] );
				data.objData[i - 1].scaling = int.Parse( val[3] );
				data.objData[i - 1].rot = int.Parse( val[4] );
			}
		}
		return data;
	}

	private static void SetInt( string _key, int _value )
	{
		PlayerPrefs.SetInt( _key, _value );
		PlayerPrefs.Save();
	}

	private static void SetString( string _key, string _value )
	{
		PlayerPrefs.SetString( _key, _value );
		PlayerPrefs.Save();
	}
}

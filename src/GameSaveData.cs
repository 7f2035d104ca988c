/*
 * プレイヤーのセーブデータ（PlayerPrefs）
 * ポイント、ボールの解放、チャレンジステージのクリアと列の解放、ベストタイム、言語
 */
using UnityEngine;

public static class GameSaveData
{
	public const int GAME_POINT_MAX = 9999999;

	// ボールの種類（名前がボールのオブジェクト名・スプライト名）
	public enum BALL_TYPE
	{
		WhiteBall,
		StarBall,
		WhiteTrailBall,
		RedTrailBall,
		YellowTrailBall,
		BlueTrailBall,
		GreenTrailBall,
		FireBall,
		WaterBall,
		ThunderBall,
		WindBall,
		LightBall,
	}

	private const int BALL_BUY_POINT = 300;				// ボールの値段
	private const float BALL_REWARD_BONUS = 0.1f;		// 白玉以外の獲得ポイント増加率
	private const float BEST_TIME_NONE = 3600f;			// ベストタイム未登録（表示は−−）

	private const string PREF_GAME_POINT = "GAME_POINT";
	private const string PREF_BALL_RELEASE = "BALL_RELEASE_";
	private const string PREF_STAGE_CLEAR = "STAGE_CLEAR_";
	private const string PREF_BLOCK_RELEASE = "BLOCK_RELEASE_";
	private const string PREF_BEST_TIME = "CHALLENGE_BEST_TIME_";
	private const string PREF_TOTAL_ADD_POINT = "CHALLENGE_TOTAL_ADD_POINT";
	private const string PREF_LANGUAGE = "LanguageNo";		// Defineが読む

	//--- ポイント ---
	public static int GetGamePoint()
	{
		return PlayerPrefs.GetInt( PREF_GAME_POINT, 0 );
	}

	public static void SetGamePoint( int _point )
	{
		PlayerPrefs.SetInt( PREF_GAME_POINT, Mathf.Clamp( _point, 0, GAME_POINT_MAX ) );
		PlayerPrefs.Save();
	}

	public static void AddGamePoint( int _point )
	{
		SetGamePoint( GetGamePoint() + _point );
	}

	public static void ReduceGamePoint( int _point )
	{
		SetGamePoint( GetGamePoint() - _point );
	}

	//--- ボール ---
	// 解放済みなら1（白玉は常に解放）
	public static int GetBallRelease( string _name )
	{
		if( _name == BALL_TYPE.WhiteBall.ToString() ) return 1;
		return PlayerPrefs.GetInt( PREF_BALL_RELEASE + _name, 0 );
	}

	public static void SetBallRelease( string _name )
	{
		PlayerPrefs.SetInt( PREF_BALL_RELEASE + _name, 1 );
		PlayerPrefs.Save();
	}

	public static int GetBallBuyPoint( string _name )
	{
		return BALL_BUY_POINT;
	}

	// 獲得ポイントの増加率（0.1 = 10%アップ）
	public static float GetBallRewardBonus( string _name )
	{
		return _name == BALL_TYPE.WhiteBall.ToString() ? 0f : BALL_REWARD_BONUS;
	}

	// 未解放のボールを今のポイントで買えるか
	public static bool CheckBall_AllowBuy()
	{
		foreach( BALL_TYPE type in System.Enum.GetValues( typeof( BALL_TYPE ) ) ) {
			string name = type.ToString();
			if( GetBallRelease( name ) != 1 && GetBallBuyPoint( name ) <= GetGamePoint() ) return true;
		}
		return false;
	}

	//--- ステージ ---
	// クリア済みか（"true"で保存）
	public static bool LoadStageData( int _no )
	{
		return PlayerPrefs.GetString( PREF_STAGE_CLEAR + _no, "false" ) == "true";
	}

	public static void SaveStageData( int _no, string _flg )
	{
		PlayerPrefs.SetString( PREF_STAGE_CLEAR + _no, _flg );
		PlayerPrefs.Save();
	}

	// 列（5ステージ）の解放
	public static bool LoadBlockReleaseData( int _row )
	{
		return PlayerPrefs.GetString( PREF_BLOCK_RELEASE + _row, "false" ) == "true";
	}

	public static void SaveBlockReleaseData( int _row, string _flg )
	{
		PlayerPrefs.SetString( PREF_BLOCK_RELEASE + _row, _flg );
		PlayerPrefs.Save();
	}

	public static float GetChallengeBestTime( int _no )
	{
		return PlayerPrefs.GetFloat( PREF_BEST_TIME + _no, BEST_TIME_NONE );
	}

	public static void SetChallengeBestTime( int _no, float _time )
	{
		PlayerPrefs.SetFloat( PREF_BEST_TIME + _no, _time );
		PlayerPrefs.Save();
	}

	// 動画で倍にしたポイント
	public static void SetChallengeTotalAddPoint( int _point )
	{
		PlayerPrefs.SetInt( PREF_TOTAL_ADD_POINT, _point );
		PlayerPrefs.Save();
	}

	public static int GetChallnegeTotalAddPoint()
	{
		return PlayerPrefs.GetInt( PREF_TOTAL_ADD_POINT, 0 );
	}

	//--- 言語 ---
	public static void SetLanguage( int _no )
	{
		PlayerPrefs.SetInt( PREF_LANGUAGE, _no );
		PlayerPrefs.Save();
	}
}

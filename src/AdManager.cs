/*
 * 広告管理（メインシーンに常駐）
 * 広告ネットワークはここにないので、バナー・インタースティシャルは表示せずログだけ、
 * 動画は次のフレームで視聴完了になる。広告削除の購入（NotAvailableAd）は保存して次回起動後も有効。
 */
using System.Collections;
using UnityEngine;

public class AdManager : SingletonCustom<AdManager>
{
	public enum BANNER_POS
	{
		TOP,
		BOTTOM,
	}

	public enum MOVIE_AD_TYPE
	{
		LOAD,
		CLEAR,
		GAMEOVER,
		EDIT_CLEAR,
		EDIT_GAMEOVER,
	}

	public delegate void CompleteVideoAdCallMethod();

	private const string PREF_AVAILABLE_AD = "PREF_AVAILABLE_AD";
	private const int VIDEO_REWARD_POINT = 100;		// ポイント動画の報酬

	// 広告を出すか（広告削除を購入するとfalse）
	public static bool IsAvailablAdFlg
	{
		get { return PlayerPrefs.GetInt( PREF_AVAILABLE_AD, 1 ) == 1; }
	}

	public void AvailableAd()
	{
		PlayerPrefs.SetInt( PREF_AVAILABLE_AD, 1 );
		PlayerPrefs.Save();
	}

	public void NotAvailableAd()
	{
		PlayerPrefs.SetInt( PREF_AVAILABLE_AD, 0 );
		PlayerPrefs.Save();
		ShowBanner( BANNER_POS.TOP, false );
		ShowBanner( BANNER_POS.BOTTOM, false );
	}

	public void ShowBanner( BANNER_POS _pos, bool _show = true )
	{
		_show &= IsAvailablAdFlg;
		Debug.Log( "AdManager: banner " + _pos + ( _show ? " shown" : " hidden" ) );
	}

	public void ShowInterstitial( MOVIE_AD_TYPE _type )
	{
		if( !IsAvailablAdFlg ) return;
		Debug.Log( "AdManager: interstitial " + _type );
	}

	// ポイント動画は広告削除後も再生できる
	public bool IsCanPlayVideoAd( bool _pointVideo = true )
	{
		return _pointVideo || IsAvailablAdFlg;
	}

	// _flg false: 100ポイント動画（コールバックの前にポイントを加算）
	public void PlayVideoAd( CompleteVideoAdCallMethod _callback, bool _flg = true )
	{
		StartCoroutine( _PlayVideoAd( _callback, _flg ) );
	}

	private IEnumerator _PlayVideoAd( CompleteVideoAdCallMethod _callback, bool _flg )
	{
		Debug.Log( "AdManager: video" );
		yield return null;
		if( !_flg ) {
			GameSaveData.AddGamePoint( VIDEO_REWARD_POINT );
		}
		if( _callback != null ) {
			_callback();
		}
	}

	public void ShowShareTwitter( string _text )
	{
		Application.OpenURL( "https://twitter.com/intent/tweet?text=" + System.Uri.EscapeDataString( _text ) );
	}

	public void ShowShareLine( string _text )
	{
		Application.OpenURL( "https://line.me/R/msg/text/?" + System.Uri.EscapeDataString( _text ) );
	}
}

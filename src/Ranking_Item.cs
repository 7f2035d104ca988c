/*
 * Fills one row of the ranking list, or the player's own rank row, from plain values: a rank or
 * placeholder text, a name, a time, ball and flag sprites, and an optional highlight band.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ranking_Item : MonoBehaviour
{
	[Header("順位")]
	[SerializeField]private Text	mRank;
	[Header("名前")]
	[SerializeField]private Text	mScore;
	[Header("クリア時間")]
	[SerializeField]private Text	mDate;
	[Header("ボール")]
	[SerializeField]private Image	mBall;
	[Header("国")]
	[SerializeField]private Image	mCountry;
	[Header("自分の順位用帯")]
	[SerializeField]private Image mMyRankBand;

	public void SetData( int _rank, string _name, string _time, Sprite _ball, Sprite _country, Sprite _myRankBand )
	{
		// A rank of -1 or below leaves the text empty. Ranks above 9999 show the out-of-rankings
		// text instead of a number, so 10000 gets that text and 9999 prints "9999".
		if( _rank <= -1 ){
			mRank.text = string.Empty;
		}else if( 9999 < _rank ){
			mRank.text = TextData.GetGameText( TextData.GAME_TEXT_TYPE.OUTSIDE_RANKINGS );
			if( Define.IsEnglishLanguage() ){
				mRank.fontSize = 22;
			}
		}else{
			mRank.text = _rank.ToString();
		}

		// The English unregistered label is moved to local x -180.
		if( Define.IsEnglishLanguage() && _name == TextData.GetGameText( TextData.GAME_TEXT_TYPE.UNREGISTERED ) ){
			mScore.rectTransform.SetLocalPositionX( -180.0f );
		}
		mScore.text = _name;
		mDate.text = _time;
		mCountry.sprite = _country;
		mCountry.gameObject.SetActive( true );
		
		mBall.sprite = _ball;
		mBall.gameObject.SetActive( true );

		// Passing null hides the band, so a reused row does not keep a band that was shown for an
		// earlier rank.
		if( _myRankBand != null ){
			mMyRankBand.sprite = _myRankBand;
			mMyRankBand.gameObject.SetActive( true );
		}else{
			mMyRankBand.gameObject.SetActive( false );
		}
	}
}

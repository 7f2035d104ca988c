/*
 * Holds an inspector-assigned array of ball sprites and finds one by name or index, falling back
 * to the sprite named WhiteBall and then to the first entry.
 */
using UnityEngine;

public class BallSpriteData : MonoBehaviour
{
	[Header( "ボール画像" )]
	[SerializeField]
	private Sprite[]	mBallSprite;

	public Sprite[] gsBallSprite{
		get{ return mBallSprite;} set{ mBallSprite = value;} }



	/// <summary>
	/// A null name looks for WhiteBall, and a name containing TrailBall looks for its Ball form,
	/// e.g. XTrailBall becomes XBall; with no match, WhiteBall is returned, then element 0.
	/// </summary>
	public Sprite GetBallSprite( string _name )
	{
		for( int i = 0; i < mBallSprite.Length; i++ )
		{
			if( mBallSprite[ i ].name == (( _name == null ) ? ( "WhiteBall" ) : ( _name . Replace( "TrailBall" , "Ball" ) ) ) )
			{
				return	mBallSprite[ i ];
			}
		}

		for( int i = 0; i < mBallSprite.Length; i++ )
		{
			if( mBallSprite[ i ].name == "WhiteBall" )
			{
				return	mBallSprite[ i ];
			}
		}

		return	mBallSprite[ 0 ];
	}

	/// <summary>
	/// An out-of-range _no, including the default -1, picks a random entry; Random.Range with int
	/// bounds excludes Length, so the index stays valid.
	/// </summary>
	public string GetBallSpriteName( int _no = -1 )
	{
		if( _no >= 0 && _no < mBallSprite.Length )
		{
			return mBallSprite[ _no ].name;
		}
		return mBallSprite[ Random . Range( 0 , mBallSprite.Length ) ].name;
	}
}

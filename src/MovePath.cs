using UnityEngine;

/// <summary>
/// 進む向き
/// </summary>
public enum Direction {
	Foward,
	Back,
}

/// <summary>
/// パスの点を順にたどる（端で折り返す）
/// </summary>
public class MovePath {

	public Transform[] Path { get; private set; }

	private Direction	mDirection;
	private int			mNo;

	public MovePath( Transform[] _path, Direction _direction ){
		Path		= _path;
		mDirection	= _direction;
		mNo			= _direction == Direction.Foward ? 0 : _path.Length - 1;
	}

	/// <summary>
	/// 次の点
	/// </summary>
	public Transform Next(){
		if( Path.Length > 1 ){
			// 端なら折り返す
			if( mDirection == Direction.Foward && mNo == Path.Length - 1 ){
				mDirection = Direction.Back;
			}
			else if( mDirection == Direction.Back && mNo == 0 ){
				mDirection = Direction.Foward;
			}
			mNo += mDirection == Direction.Foward ? 1 : -1;
		}
		return Path[mNo];
	}
}

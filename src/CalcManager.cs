using UnityEngine;

// 計算用の共通処理
public static class CalcManager
{
	public enum AXIS
	{
		X,
		Y,
		Z,
	}

	// 計算用（使うたびに上書きされる）
	public static Vector3 mCalcVector3;
	public static Vector2 mCalcVector2;
	public static Vector3 mVector3Zero = Vector3.zero;

	public static float Length( Vector3 _pos1, Vector3 _pos2 )
	{
		return ( _pos1 - _pos2 ).magnitude;
	}

	/// <summary>
	/// _centerから見た_posの角度（上向きが0度、左回り）が_minDeg～_maxDegの中か
	/// </summary>
	public static bool CheckRotArea( Vector3 _center, Vector3 _pos, float _minDeg, float _maxDeg )
	{
		float deg = Mathf.Atan2( -( _pos.x - _center.x ), _pos.y - _center.y ) * Mathf.Rad2Deg;
		for( int i = -1; i <= 1; i++ ){
			if( deg + 360.0f * i >= _minDeg && deg + 360.0f * i <= _maxDeg ){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// _posを_centerを中心に_axis軸で_deg度回転させた位置
	/// </summary>
	public static Vector3 PosRotation2D( Vector3 _pos, Vector3 _center, float _deg, AXIS _axis )
	{
		Vector3 euler = Vector3.zero;
		euler[(int)_axis] = _deg;
		return _center + Quaternion.Euler( euler ) * ( _pos - _center );
	}
}

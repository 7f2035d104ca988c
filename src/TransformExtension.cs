/*
 * Extension methods that change one component of a Transform's position, scale or rotation and
 * keep the others. Each one reads the current Vector3, edits one field and assigns it back. This
 * is needed because Transform properties return copies, whose fields cannot be set in place.
 */
using UnityEngine;

// Transformの一部の要素だけを変更する拡張メソッド
public static class TransformExtension
{
	public static void SetLocalPosition( this Transform _trans, float _x, float _y, float _z )
	{
		_trans.localPosition = new Vector3( _x, _y, _z );
	}

	public static void SetLocalPositionX( this Transform _trans, float _x )
	{
		Vector3 pos = _trans.localPosition;
		pos.x = _x;
		_trans.localPosition = pos;
	}

	public static void SetLocalPositionY( this Transform _trans, float _y )
	{
		Vector3 pos = _trans.localPosition;
		pos.y = _y;
		_trans.localPosition = pos;
	}

	public static void SetLocalPositionZ( this Transform _trans, float _z )
	{
		Vector3 pos = _trans.localPosition;
		pos.z = _z;
		_trans.localPosition = pos;
	}

	public static void AddLocalPosition( this Transform _trans, float _x, float _y, float _z )
	{
		// Adds an offset in local space in a single assignment.
		_trans.localPosition += new Vector3( _x, _y, _z );
	}

	/// <summary>
	/// Works in world space, so with a rotated or scaled parent the local x changes differently.
	/// </summary>
	public static void SetPositionX( this Transform _trans, float _x )
	{
		Vector3 pos = _trans.position;
		pos.x = _x;
		_trans.position = pos;
	}

	public static void SetPositionY( this Transform _trans, float _y )
	{
		Vector3 pos = _trans.position;
		pos.y = _y;
		_trans.position = pos;
	}

	public static void SetLocalScale( this Transform _trans, float _x, float _y, float _z )
	{
		_trans.localScale = new Vector3( _x, _y, _z );
	}

	public static void SetLocalScaleX( this Transform _trans, float _x )
	{
		Vector3 scale = _trans.localScale;
		scale.x = _x;
		_trans.localScale = scale;
	}

	public static void SetLocalScaleY( this Transform _trans, float _y )
	{
		Vector3 scale = _trans.localScale;
		scale.y = _y;
		_trans.localScale = scale;
	}

	public static void SetEulerAngles( this Transform _trans, float _x, float _y, float _z )
	{
		_trans.eulerAngles = new Vector3( _x, _y, _z );
	}

	public static void SetEulerAnglesY( this Transform _trans, float _y )
	{
		// Euler angles read back from a rotation may differ from the ones set, so the kept axes
		// can return as equivalent values, e.g. -90 as 270.
		Vector3 angles = _trans.eulerAngles;
		angles.y = _y;
		_trans.eulerAngles = angles;
	}

	public static void SetEulerAnglesZ( this Transform _trans, float _z )
	{
		Vector3 angles = _trans.eulerAngles;
		angles.z = _z;
		_trans.eulerAngles = angles;
	}

	public static void AddEulerAnglesZ( this Transform _trans, float _z )
	{
		Vector3 angles = _trans.eulerAngles;
		angles.z += _z;
		_trans.eulerAngles = angles;
	}

	public static void SetLocalEulerAnglesZ( this Transform _trans, float _z )
	{
		// Local angles are relative to the parent, unlike SetEulerAnglesZ, which uses world
		// angles.
		Vector3 angles = _trans.localEulerAngles;
		angles.z = _z;
		_trans.localEulerAngles = angles;
	}
}

using UnityEngine;

// メインカメラの表示範囲（ワールド座標での幅・高さ）
public class GlobalCameraManager : SingletonCustom<GlobalCameraManager>
{
	public float GetWidth()
	{
		return GetHeight() * Camera.main.aspect;
	}

	public float GetHeight()
	{
		return Camera.main.orthographicSize * 2.0f;
	}
}

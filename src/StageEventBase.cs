using UnityEngine;

/// <summary>
/// ステージギミックの基底（isStopで動きを止める）
/// </summary>
public class StageEventBase : MonoBehaviour {
	public bool isStop;
}

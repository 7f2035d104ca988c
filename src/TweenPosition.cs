/*
 * Moves this object's localPosition from m_StartPosition to m_EndPosition over m_TweenTime seconds
 * after m_Delay, timed on Time.timeSinceLevelLoad from the call to Play. Unlike TweenColor, Play
 * does not re-enable the component. Time spent paused does not count: Resume moves the start on by it.
 */
using UnityEngine;

/// <summary>
/// ポジション(Vector3)を指定框移動させたい時に使うクラス
/// </summary>
public class TweenPosition : MonoBehaviour {

	public enum State 
	{
		Stop,
		Play,
		Pause,
	}

	[SerializeField]
	private Vector3 m_StartPosition;						// スタート地点

	[SerializeField]
	private Vector3 m_EndPosition;							// 終了地点

	[SerializeField]
	private float m_TweenTime;						// 秒
	[SerializeField]
	private float m_Delay;							// 秒単位で指定

	[SerializeField]
	private bool m_PlayOnAwake;						// 自動再生

	private State m_PlayState;						// 再生状態

	private float startTime;						// アニメーションを始めた時間
	
	void Start () {
		if (m_PlayOnAwake) Play();
	}

	void Update () {
		if (m_PlayState != State.Play) return; 					// 再生状態でなければ処理を飛ばす

		// Example: after Play at 3 s with a delay of 1 s and a tween time of 0.5 s, the object
		// does not move until 4 s and reaches its end position at 4.5 s.
		if (m_Delay + startTime > Time.timeSinceLevelLoad) return;									// 遅延時間が進んでいなければ処理を飛ばす
		
		float subTime = Time.timeSinceLevelLoad - (m_Delay + startTime);				// どれだけ時間が進んだかを計算		
		float t = subTime / m_TweenTime;								// 経過割合を計算

		// 経過割合が1を超えている場合は終了座標を代入し再生を止める
		if (t > 1f) 
		{
			// Vector3.Lerp below clamps t, so the end position is set again on this final frame.
			transform.localPosition 	= m_EndPosition;
			m_PlayState					= State.Stop;
		}

		// 座標を移動させる
		transform.localPosition 		= Vector3.Lerp(m_StartPosition, m_EndPosition, t);
	}
	
	//================================================
	// 再生用メソッド
	// 外部から再生したい場合はこちらを呼ぶと値が代入された上で
	// 再生をしてくれます
	//================================================		
	public void Play(Vector3 startPosition, Vector3 endPosition, float tweenTime, float delay)
	{
		m_StartPosition	= startPosition;
		m_EndPosition	= endPosition;
		m_TweenTime		= tweenTime;
		m_Delay			= delay;		
		Play();
	}

	//================================================
	// 再生
	// 再生時に値を代入する場合は上記のメソッドを使ってください
	//================================================
	public void Play()
	{
		// 再生開始時間を記録
		startTime		= Time.timeSinceLevelLoad;
		// 再生状態を再生中にする
		m_PlayState		= State.Play;
	}

	//================================================
	// 再生再開
	//================================================
	public void Resume()
	{
		// startTime holds the start less the pause time (see Pause), so adding now moves the
		// start on by the time spent paused.
		if (m_PlayState == State.Pause)
		{
			startTime		+= Time.timeSinceLevelLoad;
			m_PlayState	= State.Play;
		}
	}

	//================================================
	// 再生一時停止
	//================================================
	public void Pause()
	{
		if (m_PlayState == State.Play)
		{
			startTime		-= Time.timeSinceLevelLoad;
			m_PlayState		= State.Pause;
		}
	}
}

/*
 * Tweens this object's localScale between two sizes over m_Time seconds, then repeats or stops
 * with OnFinished, as m_RepeatType says. Start calls Init, which snaps the scale to m_DefaultSize,
 * sets the two endpoints and optionally calls Play. Play turns on Update only after m_Delay
 * seconds, through Invoke. Update lerps between the endpoints, both scaled by m_ScaleMultiper, and
 * calls ArrivedScale once the ratio passes 1.
 */
using UnityEngine;
using UnityEngine.Events;

public class tk2dScaleAnimatin : MonoBehaviour {
	[SerializeField]
	private RepeatType m_RepeatType; // リピート設定

	[SerializeField]
	private Vector3 m_DefaultSize = Vector3.one;
	[SerializeField]
	private Vector3 m_TargetSize;
	[SerializeField]
	private float m_Time;						// 秒
	[SerializeField]
	private float m_Delay;						// 秒単位で指定
	[SerializeField]
	private bool m_PlayOnAwake;					// 自動再生

	private bool m_IsPlay;
	private float m_TimeCount;

	/// <summary>
	/// Init overwrites this pair from m_DefaultSize and m_TargetSize, so values set in the
	/// inspector do not survive Start; ArrivedScale swaps the pair for ping-pong.
	/// </summary>
	[SerializeField]
	private Vector3 m_OriginalScale;			// 現在のスケール
	[SerializeField]
	private Vector3 m_TargetScale;				// ターゲての大きさ

	private tk2dSprite m_TargetSprite;
	
	public UnityEvent OnFinished = new UnityEvent();		// アニメーション終了時に呼び出されるイベント

	private float m_ScaleMultiper = 1.0f;

	// リピート設定
	public RepeatType RepeatType
	{
		get { return m_RepeatType; }
		set { m_RepeatType = value; }
	}

	// デフォルトサイズ
	public Vector3 DefaultSize
	{
		get { return m_DefaultSize; }
		set { m_DefaultSize = value; }
	}

	// ターゲットサイズ
	public Vector3 TartgetSize
	{
		get { return m_TargetSize; }
		set {m_TargetSize = value;}
	}

	// 遅延時間
	public float delay
	{
		get { return m_Delay; }
		set { m_Delay = value; }
	}

	void Start () 
	{
		Init();
	}
	
	void Update ()
	{
		if (!m_IsPlay) 	return;		// 再生フラグが立っていなければ処理を飛ばす
		
		// Example: with m_Time 0.5 and frames of 0.1 s, t runs 0.2, 0.4 and so on; at 0.6 s t is
		// 1.2, Vector3.Lerp clamps to the target scale, and the branch below runs.
		m_TimeCount += Time.deltaTime;

		// 時間から割合を算出
		float t = m_TimeCount / m_Time;

		// 割合でサイズを作る
		Vector3 translateSize = Vector3.Lerp((m_OriginalScale * m_ScaleMultiper), (m_TargetScale * m_ScaleMultiper), t);

		transform.localScale = translateSize;

		if (t > 1f) 
		{
			translateSize = ArrivedScale();
		}
	}

	/// <summary>
	/// ターゲットスケールに移動した時の処理
	/// </summary>
	private Vector3 ArrivedScale() 
	{
		Vector3 current = m_TargetScale;				// 現在の大きさを作る

		// リピート設定によって分岐
		if (m_RepeatType == RepeatType.PingPong)
		{
			Reverse();
		}
		// For any other RepeatType value only the timer reset below runs, so the next frame
		// restarts from m_OriginalScale.
		if (m_RepeatType == RepeatType.Once)
		{
			// 再生フラグを折る
			m_IsPlay = false;

			// WarpUpイベントを呼び出す
			OnFinished.Invoke();
		}

		m_TimeCount = 0f;
		
		return current;
	}

	/// <summary>
	/// ターゲットと現在のサイズを入れ替える
	/// </summary>
	private void Reverse()
	{
		MathfExtensions.Swap(ref m_OriginalScale, ref m_TargetScale);
	}

	//==================================================
	// 初期化処理
	//==================================================
	public void Init()
	{
		// スプライト取得
		m_TargetSprite = GetComponent<tk2dSprite>();

		// デフォルトを代入
		transform.localScale = m_DefaultSize;
		// Init does not touch m_TimeCount or m_IsPlay, so calling it during a tween keeps the
		// elapsed time and the playing state.
		m_OriginalScale = m_DefaultSize;
		m_TargetScale = m_TargetSize;

		// Awakeで再生するように設定されていれば再生に切り替える
		if (m_PlayOnAwake) Play();
	}

	//================================================
	// 再生
	//================================================
	public void Play()
	{
		// Calling Play again before the delay ends schedules another InvokePlay, and both calls
		// only set the flag.
		Invoke("InvokePlay", m_Delay);
	}

	public void InvokePlay()
	{
		m_IsPlay = true;
	}
	
	/// <summary>
	/// スケールに倍率かける
	/// </summary>
	/// <param name="_multiper"></param>
	public void SetScaleMultiPer(float _multiper)
	{
		// Both endpoints are multiplied every frame, so a new value shows on the next Update.
		m_ScaleMultiper = _multiper;
	}
}

//================================================
// Vector3のスワップ
//================================================	
public static class MathfExtensions
{
	// スワップ
	public static void Swap<T>(ref T _value1, ref T _value2)
	{
		T temp; temp = _value1; _value1 = _value2; _value2 = temp;
	}

	/// <summary>
	/// Vector3の値を絶対値に変換して返す
	/// </summary>
	/// <param name="_value"></param>
	/// <returns></returns>
	public static Vector3 AbsVector3(Vector3 _value)
	{
		float x = Mathf.Abs(_value.x);
		float y = Mathf.Abs(_value.y);
		float z = Mathf.Abs(_value.z);

		return new Vector3(x, y, z);
	}
}

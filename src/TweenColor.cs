/*
 * Fades the colour of a TextMesh, tk2dSprite or tk2dSlicedSprite on m_target, chosen by m_type,
 * from m_StartColor to m_EndColor over m_TweenTime seconds after m_Delay. Start caches the chosen
 * component. Play records the start on Time.timeSinceLevelLoad, and Update derives progress from
 * that clock instead of adding up frame times. Pause and Resume gate Update, and time spent paused
 * does not count. Reset restores the start colour and stops.
 */
using UnityEngine;

/// <summary>
/// 対応されたカラーを色変更する、コンポーネントの種類をEnumで指定で変更可
/// </summary>
public class TweenColor : MonoBehaviour {

	public enum State 
	{
		Stop,
		Play,
		Pause,
	}

	private enum Type 
	{
		Component_TextMesh,
		Component_tk2dSprite,
		Component_tk2dSlicedSprite,
	}

	[SerializeField]
	private GameObject m_target;						// ターゲット

	[SerializeField]
	private Color m_StartColor;						// 色１
	[SerializeField]
	private Color m_EndColor;							// 色２

	[SerializeField]
	private float m_TweenTime;						// 秒
	[SerializeField]
	private float m_Delay;							// 秒単位で指定

	[SerializeField]
	private bool m_PlayOnAwake;						// 自動再生

	private State m_PlayState;						// 再生状態

	private float startTime;						// アニメーションを始めた時間

	[SerializeField, Header("色変更するコンポーネントの種類")]
	private Type m_type;

	private TextMesh m_textMesh;
	private tk2dSprite m_tk2dSprite;
	private tk2dSlicedSprite m_tk2dSlicedSprite;

	void Start () {
		if (m_PlayOnAwake) Play();

		switch (m_type) {
		case Type.Component_TextMesh:
			// m_target must carry the component chosen by m_type; otherwise the field stays null
			// and Update or Reset fails on it.
			if (m_target.GetComponent <TextMesh>() != null) {
				m_textMesh = m_target.GetComponent<TextMesh>();
			} else {
				Debug.LogError ("TextMeshのコンポーネントが存在しません！");
			}
			break;

		case Type.Component_tk2dSprite:
			if (m_target.GetComponent <tk2dSprite>() != null) {
				m_tk2dSprite = m_target.GetComponent<tk2dSprite>();
			} else {
				Debug.LogError ("TextMeshのコンポーネントが存在しません！");
			}
			break;

		case Type.Component_tk2dSlicedSprite:
			if (m_target.GetComponent <tk2dSlicedSprite>() != null) {
				m_tk2dSlicedSprite = m_target.GetComponent<tk2dSlicedSprite>();
			} else {
				Debug.LogError ("TextMeshのコンポーネントが存在しません！");
			}
			break;
		}
	}

	void Update () {
		if (m_PlayState != State.Play) return; 					// 再生状態でなければ処理を飛ばす

		// Example: starting at 10 s with a delay of 0.5 s and a tween time of 2 s, nothing changes
		// before 10.5 s, and at 11.5 s t is 0.5, halfway between the colours.
		if (m_Delay + startTime > Time.timeSinceLevelLoad) return;									// 遅延時間が進んでいなければ処理を飛ばす
		
		float subTime = Time.timeSinceLevelLoad - (m_Delay + startTime);				// どれだけ時間が進んだかを計算		
		float t = subTime / m_TweenTime;								// 経過割合を計算

		// 経過割合が1を超えている場合は終了値を代入し再生を止める
		if (t > 1f) 
		{
			// Color.Lerp below clamps t to 1, so the end colour written here is written again on
			// this last frame.
			switch (m_type) {
			case Type.Component_TextMesh:
				m_textMesh.color = m_EndColor;
				break;
			case Type.Component_tk2dSprite:
				m_tk2dSprite.color = m_EndColor;
				break;
			case Type.Component_tk2dSlicedSprite:
				m_tk2dSlicedSprite.color = m_EndColor;
				break;
			}
			m_PlayState = State.Stop;
		}

		// 色を補間する
		switch (m_type) {
		case Type.Component_TextMesh:
			m_textMesh.color = Color.Lerp (m_StartColor, m_EndColor, t);
			break;
		case Type.Component_tk2dSprite:
			m_tk2dSprite.color = Color.Lerp (m_StartColor, m_EndColor, t);
			break;
		case Type.Component_tk2dSlicedSprite:
			m_tk2dSlicedSprite.color = Color.Lerp (m_StartColor, m_EndColor, t);
			break;
		}
	}
	
	//================================================
	// 再生用メソッド
	// 外部から再生したい場合はこちらを呼ぶと値が代入された上で
	// 再生をしてくれます
	//================================================		
	public void Play(Color startColor, Color endColor, float tweenTime, float delay)
	{
		// These values overwrite the inspector settings, and then the tween restarts from a new
		// start time.
		m_StartColor	= startColor;
		m_EndColor		= endColor;
		m_TweenTime		= tweenTime;
		m_Delay			= delay;		
		Play();
	}

	//================================================
	// 再生
	//================================================
	public void Play()
	{
		// 再生開始時間を記録
		startTime		= Time.timeSinceLevelLoad;
		// 再生状態を再生中にする
		m_PlayState		= State.Play;
		// enabled = true;を消すと値を代入後に再生が開始するようになる
		// どちらがいいのかは好みか？
		enabled			= true;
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

	//================================================
	// 色を初期化
	//================================================
	public void Reset()
	{		
		// Reset needs Start to have cached the component first.
		switch (m_type) {
		case Type.Component_TextMesh:
			m_textMesh.color = m_StartColor;
			break;
		case Type.Component_tk2dSprite:
			m_tk2dSprite.color = m_StartColor;
			break;
		case Type.Component_tk2dSlicedSprite:
			m_tk2dSlicedSprite.color = m_StartColor;
			break;
		}
		m_PlayState		= State.Stop;
	}
}

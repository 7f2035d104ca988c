/*
 * Drives one entry in the horizontally scrolling ball-selection strip. Each frame it measures the
 * entry's distance from the strip centre as the parent's local x plus its own local x. It then
 * scales the entry up as it nears the centre, and within 30 units it hands its name, price and
 * reward text to the Scene_BallRelease target and starts its particle effect. A tap scrolls the
 * strip to this entry; if the entry is locked and affordable, the tap also starts the target's
 * purchase flow. OnEnable applies the locked look from saved release state, and ReleaseBall
 * removes it after a purchase.
 */
using UnityEngine;

public class BallSelectButton : MonoBehaviour 
{
	[SerializeField]
	private Scene_BallRelease m_Target = null;
	
	[SerializeField]
	private TextMesh m_TextMesh = null;

	// ロックスプライト
	[SerializeField] private GameObject m_LockSprite = null;

	// 残像付きスプライト
	[SerializeField] private bool m_TrailBall = false;

	// ボールの名前
	[SerializeField]
	private string m_BallName = "白玉";
	[SerializeField]
	private string m_EnglishBallName = "WhiteBall";

	/// <summary>
	/// Rebuilt in OnEnable from the saved reward bonus. It stays empty when the bonus is zero or
	/// the language is neither Japanese nor English.
	/// </summary>
	private string m_BallRewardText = string.Empty;

	//　ボールのタイプ
	[SerializeField]
	private GameSaveData.BALL_TYPE m_BallType = GameSaveData.BALL_TYPE.WhiteBall;

	[Tooltip("必要な場合にのみ")]
	[SerializeField]
	private SelectScene_BallEffector m_BallEffector = null;

	/// <summary>
	/// Read once in Start from GameSaveData, keyed by the ball type's enum name. It is passed to
	/// SetBallGraph and returned by GetBallPoint.
	/// </summary>
	private int m_Price;

	private static readonly string PREF_BALL_LOCK_STATE = "PREF_BALL_LOCK_STATE";

	private static float PositionOffset = 375f;

	private static readonly Vector3 BaseScale = new Vector3(1.6f, 1.6f, 1.6f);
	private static readonly Vector3 ZoomOffset = new Vector3(0.8f, 0.8f, 0.8f);
	/// <summary>
	/// Distance over which the zoom fades. At distance 0 the scale is 1.6 + 0.8 = 2.4, and at 145
	/// or more it is the base 1.6.
	/// </summary>
	private static readonly float TriggerDistance = 145f;

	[SerializeField]
	[Header("スクロールマネージャー")]
	private ScrollManager mScrollManager = null;

	private float mPrevPosX;

	private tk2dSprite sprite;

	private static readonly float EffectScale = 2.4f;

    void Start()
    {
		m_Price = GameSaveData.GetBallBuyPoint(m_BallType.ToString());
    }

	void Update()
	{
		Vector3 parentPos = transform.parent.localPosition;
		// Parent x plus own x is where this entry sits relative to the strip centre; within 30
		// units it counts as the selected ball.
		if (Mathf.Abs(parentPos.x + transform.localPosition.x) < 30f)
		{
			SetBall();
		}
		else
		{
			if ((m_BallEffector != null) && m_BallEffector.isPLay)
			{
				m_BallEffector.Stop();
			}
		}

		// Plays the select sound while within 15 units and the name text still shows a different
		// ball, in either language.
		if (m_TextMesh.text != m_BallName && m_TextMesh.text != m_EnglishBallName)
		{
			Vector3 pos = transform.parent.localPosition;

			if (Mathf.Abs(pos.x + transform.localPosition.x) < 15f)
			{
				AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_BALL_SELECT, false, 0.0f, 1f, 1f);
			}
		}

		parentPos = transform.parent.localPosition;
		float distance = Mathf.Abs(parentPos.x + transform.localPosition.x);
		// Example: distance 72.5 gives 72.5 / 145 = 0.5, so the scale is 1.6 + 0.8 × 0.5 = 2.0 on
		// each axis.
		transform.localScale = BaseScale + ZoomOffset * (1f - Mathf.Clamp(Mathf.Abs(distance) / TriggerDistance, 0f, 1f));
	}

	public void ClickButton()
	{
		// A touch that moved more than 10 units was a drag, not a tap, so it selects nothing.
		if (TouchManager.Instance.MoveLength() > 10f) { return; }

		if (ScrollManager.GetAllDisableFlg()) { return; }

		// Moving the strip by this entry's negated local position brings the entry to x 0, which
		// the Update distance checks treat as centred.
		m_Target.Scroll.ForcingMove(-transform.localPosition);

		// Here the lock sprite's visibility stands for the locked state. It is set in OnEnable and
		// cleared in ReleaseBall.
		if (m_LockSprite.activeSelf)
		{
			Debug.Log("お値段_" + m_Price);

			// 解放出来る時のみ
			if (GameSaveData.GetGamePoint() >= m_Price)
			{
				// canBuy is forced true because BallBuyButton returns early without it; the point
				// check just above stands in for the one SetBallGraph does.
				m_Target.canBuy = true;
				m_Target.BallBuyButton();
			}
		}
	}
	
	private void SetBall()
    {
		BallEffectPlay();

		// Stops the selection and its sound from repeating every frame while the entry stays
		// centred. The text can match either language's name.
		if (m_TextMesh.text == m_BallName || m_TextMesh.text == m_EnglishBallName)
		{
			return;
		}

		Scene_Challenge.SetTrailFlg(m_TrailBall);

		// The localizer's debug flag forces the English name even when the language is Japanese.
		string dispName = ((Define.IsEnglishLanguage() || tk2dLocalizer.isDebug) ? m_EnglishBallName : m_BallName);
		// Passes the GameObject name, which is the key that GameSaveData release lookups and
		// GameObject.Find use.
		m_Target.SetBallGraph(name, dispName, m_BallRewardText, m_Price);
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_BALL_SELECT, false, 0.0f, 1f, 1f);
	}

	void OnEnable()
	{
		if(sprite == null)
		{
			sprite = GetComponent<tk2dSprite>();
		}

		if(m_LockSprite == null)
		{
			m_LockSprite = transform.FindChild("Lock").gameObject;
		}

		// A release value of 1 means unlocked; any other value greys the sprite and shows the
		// lock. Nothing here clears that look.
		int release = GameSaveData.GetBallRelease(name);

		// ボールを開放していなければ
		if (release != 1)
		{
			// グレーに
			sprite.color = new Color(0.45f, 0.45f, 0.45f, 1);
			// ロックスプライトを表示
			m_LockSprite.SetActive(true);
		}

		m_BallRewardText = string.Empty;

		if (GameSaveData.GetBallRewardBonus(m_BallType.ToString()) != 0f)
		{
			// Example: a saved bonus of 0.25 becomes 25, giving "Increase Points by 25％".
			float rewardUpVal = GameSaveData.GetBallRewardBonus(m_BallType.ToString()) * 100f;

			Debug.Log("REWARDPOINT_" + rewardUpVal);

			if (Define.GetLanguage() == Define.Language.Japanese)
			{
				m_BallRewardText = "獲得ポイント" + rewardUpVal + "％アップ";
			}
			else if (Define.GetLanguage() == Define.Language.English)
			{
				m_BallRewardText = "Increase Points by " + rewardUpVal + "％";
			}

		}
		else
		{
			m_BallRewardText = string.Empty;
		}
	}

	public void ReleaseBall()
	{
		// グレー解除
		sprite.color = Color.white;
		// ロックスプライトを非表示
		m_LockSprite.SetActive(false);

		BallEffectPlay();
	}

	/// <summary>
	/// -1 marks that the particle start size has not been captured yet. Capturing it once keeps
	/// repeated plays at 2.4 times the original size instead of compounding.
	/// </summary>
	private float baseSize = -1f;
	private void BallEffectPlay()
	{
		if (m_BallEffector == null)
		{
			return;
		}

		// Starts only when the effect is not already playing and the ball is released, so locked
		// balls show no effect.
		if (!m_BallEffector.isPLay && (GameSaveData.GetBallRelease(name) == 1))
		{
			if (baseSize < 0)
			{
				baseSize = m_BallEffector.GetComponentInChildren<ParticleSystem>().startSize;
			}

			m_BallEffector.GetComponentInChildren<ParticleSystem>().startSize = baseSize * EffectScale;
			m_BallEffector.Play();
		}
	}

	public int GetBallPoint()
	{
		return m_Price;
	}
}

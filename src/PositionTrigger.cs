/*
 * Checks this object's local or world position every frame and fires m_OnTrigger when the position
 * comes near m_TriggerPosition. After firing, a flag blocks repeats until the absolute coordinates
 * reach m_ReTriggerDirection. With RepeatType.Once the component disables itself instead, which
 * stops Update.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// ポジションがトリガーになっているか判定する
/// </summary>
public class PositionTrigger : MonoBehaviour 
{
	[SerializeField]
	private Vector3 m_TriggerPosition;		// トリガーとなるポジション
	[SerializeField]
	private Vector3 m_Tolerance;			// 誤差

	[SerializeField]
	private Vector3 m_ReTriggerDirection;	// 反応したポジションがこの方向に指定し分進んできたらトリガーを再開発

	[SerializeField]
	private RepeatType m_RepeatType;		// 発生したトリガーを復帰させるかどうか

	[SerializeField]
	private bool isLocal = true;

	private bool m_occured;					// トリガーが発生したかどうか

	public TriggerPositionEvent OnTrigger
	{
		get { return m_OnTrigger; }
	}

	[SerializeField]
	private TriggerPositionEvent m_OnTrigger = new TriggerPositionEvent();

	void Update () 
	{
		if (isLocal) {
			Check(transform.localPosition);
		}
		else {
			Check(transform.position);
		}
	}

	/// <summary>
	/// ポジションがトリガーになっているかをチェック
	/// </summary>
	private void Check(Vector3 _position)
	{
		// トリガーが発生したら発生フラグを立たせコールバックを呼び出す
		if (EqualsPosition(_position, m_TriggerPosition, m_Tolerance))
		{
			// Fires only on the frame the match begins; later matching frames are ignored until
			// the flag is cleared below.
			if (!m_occured)
			{
				m_occured = true;
				m_OnTrigger.Invoke();

				if (m_RepeatType == RepeatType.Once)
				{
					// スクリプト無効
					enabled = false;
				}
			}
		}

		// 発生していたら発生フラグが指定値分移動しているかをチェックしトリガーを再開発
		else if (m_occured)
		{
			// This check runs only while the position does not match, so a position that stays
			// on the trigger fires once, even with a zero threshold.
			// Example: a threshold of (2,0,0) and position (-2.5,1,0) give abs (2.5,1,0), which
			// re-arms the trigger.
			Vector3 abs = MathfExtensions.AbsVector3(_position);

			var judgement = (abs.x - m_ReTriggerDirection.x >= 0) && (abs.y - m_ReTriggerDirection.y >= 0) && (abs.z - m_ReTriggerDirection.z >= 0);

			if (judgement)
			{
				m_occured = false;
			}
		}
	}

	/// <summary>
	/// 誤差計算
	/// </summary>
	/// <param name="_value1"></param>
	/// <param name="_value2"></param>
	/// <param name="_tolerance"></param>
	/// <param name="and"></param>
	/// <returns></returns>
	private bool EqualsPosition(Vector3 _value1, Vector3 _value2, Vector3 _tolerance, bool and = true)
	{
		bool xJudele = Mathf.Abs(_value1.x - _value2.x) <= _tolerance.x;
		bool yJudele = Mathf.Abs(_value1.y - _value2.y) <= _tolerance.y;
		bool zJudele = Mathf.Abs(_value1.z - _value2.z) <= _tolerance.z;
		
		// With the default and = true, every axis must be within its tolerance. Example: trigger
		// (5,0,0), tolerance (0.1,0,0) and position (5.05,3,0) do not match, as y is 3 away.
		return (and) ? (xJudele && yJudele && zJudele) : (xJudele || yJudele || zJudele);
	}

	//================================================
	// インスペクタでコールバック登録するように宣言
	// コールバックは複数登録可である
	//================================================
	[Serializable]
	public class TriggerPositionEvent : UnityEvent { }

}

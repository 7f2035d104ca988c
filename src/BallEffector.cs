/*
 * Turns on the one effect object that matches a ball name and scales it to this object's size.
 * Start applies the ball selected in Scene_Challenge. SetEffect switches every effect off, then
 * PlayEffect activates one of three kinds. The five trail balls get a trail, but only when
 * Scene_Challenge's trail flag is on. The five element balls get a particle system, and a null or
 * unknown name gets the trail at slot 10.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallEffector : MonoBehaviour {

	[SerializeField] private GameObject[] m_BallEffects;

	private float EditModeScale {
		// Full size when the edit mode type is 0, otherwise three quarters; for example, mode 1
		// shrinks effects to 0.75 of their scaled size.
		get { return StageEditDataManager.GetEditModeType () == StageEditDataManager.EDHIT_MODE.NONE ? 1f : 0.75f; }
	}

	void Start () {
		Init ();
	}

	private void Init () {
		SetEffect (Scene_Challenge.GetSelectBallName ());
	}

	public void SetEffect(string _ballName) {
		Debug.Log ("ストップエフェクト");
		StopEffect ();
		PlayEffect (_ballName);
	}

	public void StopEffect()
	{
		foreach (var b in m_BallEffects)
		{
			b.SetActive(false);
		}
	}

	/// <summary>
	/// Maps each known ball name to its slot in m_BallEffects; the array needs at least 11 entries
	/// because slot 10 is the fallback trail.
	/// </summary>
	private static readonly Dictionary<string, int> sBallEffectIndex = new Dictionary<string, int>(10) {
		{ "WhiteTrailBall", 0 },
		{ "RedTrailBall", 1 },
		{ "YellowTrailBall", 2 },
		{ "BlueTrailBall", 3 },
		{ "GreenTrailBall", 4 },
		{ "FireBall", 5 },
		{ "WaterBall", 6 },
		{ "ThunderBall", 7 },
		{ "WindBall", 8 },
		{ "LightBall", 9 }
	};
	public void PlayEffect(string _ballName)
	{
		int index;
		// TryGetValue throws on a null key, so null is checked first and falls back like any
		// unknown name.
		if (_ballName == null || !sBallEffectIndex.TryGetValue(_ballName, out index)) {
			m_BallEffects[10].SetActive(true);
			var trail = m_BallEffects[10].GetComponent<TrailRenderer>();
			// Width is multiplied in place: a start width of 1.0 on an object scaled 0.5, in edit
			// mode type 1, becomes 1.0 × 0.5 × 0.8 × 0.75 = 0.3.
			trail.startWidth *= transform.localScale.x * 0.8f * EditModeScale;
			return;
		}

		switch (index)
		{
			case 0:
				// Trail balls show nothing at all when the trail flag is off, unlike the fallback
				// trail, which always shows.
				if(Scene_Challenge.GetTrailFlg()){
					m_BallEffects[index].SetActive(true);
					var trail0 = m_BallEffects[index].GetComponent<TrailRenderer>();
					trail0.startWidth *= transform.localScale.x * 0.8f * EditModeScale;
				}
				break;
			case 1:
				if(Scene_Challenge.GetTrailFlg()){
					m_BallEffects[index].SetActive(true);
					var trail1 = m_BallEffects[index].GetComponent<TrailRenderer>();
					trail1.startWidth *= transform.localScale.x * 0.8f * EditModeScale;
				}
				break;
			case 2:
				if(Scene_Challenge.GetTrailFlg()){
					m_BallEffects[index].SetActive(true);
					var trail2 = m_BallEffects[index].GetComponent<TrailRenderer>();
					trail2.startWidth *= transform.localScale.x * 0.8f * EditModeScale;
				}
				break;
			case 3:
				if(Scene_Challenge.GetTrailFlg()){
					m_BallEffects[index].SetActive(true);
					var trail3 = m_BallEffects[index].GetComponent<TrailRenderer>();
					trail3.startWidth *= transform.localScale.x * 0.8f * EditModeScale;
				}
				break;
			case 4:
				if(Scene_Challenge.GetTrailFlg()){
					m_BallEffects[index].SetActive(true);
					var trail4 = m_BallEffects[index].GetComponent<TrailRenderer>();
					trail4.startWidth *= transform.localScale.x * 0.8f * EditModeScale;
				}
				break;
			case 5:
				m_BallEffects[index].SetActive(true);
				var particle5 = m_BallEffects[index].GetComponentInChildren<ParticleSystem>();
				// Particles use the x scale and the edit-mode factor without the 0.8 trail factor;
				// for example, scale 2 in mode 0 doubles the start size.
				particle5.startSize *= transform.localScale.x * EditModeScale;
				break;
			case 6:
				m_BallEffects[index].SetActive(true);
				var particle6 = m_BallEffects[index].GetComponentInChildren<ParticleSystem>();
				particle6.startSize *= transform.localScale.x * EditModeScale;
				break;
			case 7:
				m_BallEffects[index].SetActive(true);
				var particle7 = m_BallEffects[index].GetComponentInChildren<ParticleSystem>();
				particle7.startSize *= transform.localScale.x * EditModeScale;
				break;
			case 8:
				m_BallEffects[index].SetActive(true);
				var particle8 = m_BallEffects[index].GetComponentInChildren<ParticleSystem>();
				particle8.startSize *= transform.localScale.x * EditModeScale;
				break;
			case 9:
				m_BallEffects[index].SetActive(true);
				var particle9 = m_BallEffects[index].GetComponentInChildren<ParticleSystem>();
				particle9.startSize *= transform.localScale.x * EditModeScale;
				break;
		}
	}
}

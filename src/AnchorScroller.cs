/*
 * Slides its object along local x to a target over 0.2 s. Scroll records the start position, the
 * target and the start time, and Update interpolates by the time elapsed since the scene loaded.
 * Calling Scroll mid-slide restarts the slide from the current position.
 */
using UnityEngine;

public class AnchorScroller : MonoBehaviour {
	private const float ScrollTime = 0.2f;
	
	private Vector3 m_Startpos;
	private Vector3 m_EndPos;

	private bool m_IsScroll = false;
	private float m_SetTime;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (!m_IsScroll) return;

		float diff = Time.timeSinceLevelLoad - m_SetTime;
		if (diff > ScrollTime) {
			transform.localPosition = m_EndPos;
			m_IsScroll = false;
		}

		// Vector3.Lerp clamps value to 1, so the frame that passes 0.2 s still lands exactly on
		// m_EndPos.
		float value = diff / ScrollTime;
		transform.localPosition = Vector3.Lerp (m_Startpos, m_EndPos, value);
	}

	public void Scroll (float _x) {
		m_Startpos =
			m_EndPos = transform.localPosition;
		m_EndPos.x = _x;
		m_IsScroll = true;
		m_SetTime = Time.timeSinceLevelLoad;
	}
}

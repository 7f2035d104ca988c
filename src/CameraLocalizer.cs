/*
 * Sets the Camera's background colour, either to the colour for the current language or to a given
 * colour. m_Camera is fetched in Start, so both methods need Start to have run first.
 */
using UnityEngine;

public class CameraLocalizer : MonoBehaviour {

	// カメラ
	private Camera m_Camera;

	// 背景色
	[SerializeField]
	private Color m_JapaneseColor;
	[SerializeField]
	private Color m_EnglishColor;


	void Start () 
	{
		// カメラ取得
		m_Camera = GetComponent<Camera>();
	}

	public void UpdateColor()
	{
		// 各言語対応の色に変更
		m_Camera.backgroundColor = Define.IsEnglishLanguage() ? m_EnglishColor : m_JapaneseColor;
	}

	/// <summary>
	/// 背景色変更
	/// </summary>
	public void SetBackColor(Color _col)
	{
		m_Camera.backgroundColor = _col;
	}
}

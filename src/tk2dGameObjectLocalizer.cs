/*
 * Each time the base class localizes on enable, activates m_EnglishObject or m_JapaneseObject and
 * deactivates the other, so exactly one of them stays active.
 */
using UnityEngine;

//================================================
// オブジェクト意向
//================================================
public class tk2dGameObjectLocalizer : tk2dLocalizer 
{
	[SerializeField]
	private GameObject m_JapaneseObject;
	[SerializeField]
	private GameObject m_EnglishObject;

	protected override void Localize(bool isEnglish)
	{
		m_JapaneseObject.SetActive(!isEnglish);
		m_EnglishObject.SetActive(isEnglish);
	}
}

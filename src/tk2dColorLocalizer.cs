/*
 * Colours the tk2dSprite on this object with m_JapaneseColor or m_EnglishColor each time the base
 * class localizes it on enable.
 */
using UnityEngine;

//================================================
// オブジェクト意向
//================================================
public class tk2dColorLocalizer : tk2dLocalizer
{
	[SerializeField]
	private Color m_JapaneseColor;
	[SerializeField]
	private Color m_EnglishColor;

	protected override void Localize(bool isEnglish)
	{
		GetComponent<tk2dSprite>().color = !isEnglish ? m_JapaneseColor : m_EnglishColor;
	}
}

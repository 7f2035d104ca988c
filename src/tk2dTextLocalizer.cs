/*
 * Sets the TextMesh on this object to the English or the Japanese string entered in the Inspector,
 * chosen by the language flag.
 */
using UnityEngine;

public class tk2dTextLocalizer : tk2dLocalizer
{
	[SerializeField]
	private string m_JapaneseText;
	[SerializeField]
	private string m_EnglishText;
	
	protected override void Localize(bool isEnglish)
	{
		TextMesh textMesh = GetComponent<TextMesh>();
		if (isEnglish)
		{
			textMesh.text = m_EnglishText;
		}
		else
		{
			textMesh.text = m_JapaneseText;
		}
	}
}

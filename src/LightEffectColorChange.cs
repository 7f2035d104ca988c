/*
 * tk2dLocalizer subclass that stores one colour per language, Japanese and English, set in the
 * inspector.
 */
using UnityEngine;

public class LightEffectColorChange : tk2dLocalizer
{
	[SerializeField]
	private Color JapaneseColor;

	[SerializeField]
	private Color EnglishColor;

	protected override void Localize(bool isEnglish)
    {
      
    }
}

/*
 * Base class for language switching: every OnEnable passes Define.IsEnglishLanguage() to the
 * virtual Localize, which subclasses override.
 */
using UnityEngine;

//================================================
// Tk2dの言語切替
//================================================
public class tk2dLocalizer : MonoBehaviour {
	// 言語切替に関しての処理を行わないフラグ
	private static bool m_IsDebug = false;
	/// <summary>
	/// Nothing in this class assigns m_IsDebug, so this returns false.
	/// </summary>
	public static bool isDebug {
		get { return m_IsDebug; }
	}

	// 言語切替に関する処理
	protected virtual void Localize(bool isEnglish) {}

	// オブジェがActiveになったら言語に関する処理を行う
	private void OnEnable() 
	{
		// それぞれの言語にあった処理を行う
		Localize(Define.IsEnglishLanguage());
	}
}

/*
 * Sets the text of the TextMesh on this object each time it is enabled. A set mTextType takes the
 * text from TextData; otherwise ENGLISH_CHANGE_FLG switches between ENGLISH_STR and the original
 * text.
 */
using UnityEngine;

//================================================
// TextMesh関連の制御
//================================================
public class TextMeshController : MonoBehaviour 
{
	// 言語別の可変情報
	[SerializeField, Header("文章")]
	private TextData.GAME_TEXT_TYPE mTextType = TextData.GAME_TEXT_TYPE.MAX;
	public bool ENGLISH_CHANGE_FLG = false;
	public string ENGLISH_STR;

	// 変更前の文章
	private string mDefText;

	// 初期化済みかフラグ
	private bool mInit = false;
	public void OnEnable()
	{
		// 初期化がされていなければ元の文章を取得
		if(!mInit)
		{
			// The text is captured only on the first enable, before any switch, so later enables
			// can restore it.
			mDefText = GetComponent<TextMesh>().text;
			// この関数を通っていないように動作停止
			mInit = true;
		}
		// パズル系の文章確認
		if(mTextType != TextData.GAME_TEXT_TYPE.MAX)
		{
			// MAX serves as the value for no type; any other type overrides ENGLISH_CHANGE_FLG
			// entirely.
			GetComponent<TextMesh>().text = TextData.GetGameText(mTextType);
		}
		else
		{
			if(ENGLISH_CHANGE_FLG)
			{
				Debug.Log("ENGLISH_CHANGE_FLG");
				if(Define.IsEnglishLanguage())
				{
					Debug.Log("ENGLISH_STR");
					GetComponent<TextMesh>().text = ENGLISH_STR;
				}
				else
				{
					Debug.Log("mDefText = " + mDefText);
					GetComponent<TextMesh>().text = mDefText;
				}
			}
		}
	}
}

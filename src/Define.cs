/*
 * Holds game-wide constants, such as number formats, counts, PlayerPrefs key names, version
 * numbers and review intervals. It also reads the language saved under "LanguageNo".
 */
using UnityEngine;

public class Define : MonoBehaviour
{
	/// <summary>
	/// These pad numbers with leading zeros to a minimum width; for example, FORMAT_ZERO_2 turns 5
	/// into "05".
	/// </summary>
	public static readonly string	FORMAT_ZERO_1	= "{0:0}";
	public static readonly string	FORMAT_ZERO_2	= "{0:00}";
	public static readonly string	FORMAT_ZERO_3	= "{0:000}";
	public static readonly string	FORMAT_ZERO_4	= "{0:0000}";
	
	public static readonly int	STAGE_NUM	= 20;
	public static readonly int	CHALLENGE_SET_NUM	= 36;
	public static readonly int	BALL_NUM	= 83;
	
	public const string SAVE_REVIEW_FLG = "SAVE_REVIEW_FLG";
	public const string SAVE_REVIEW_COUNT = "SAVE_REVIEW_COUNT";
	public const string SAVE_CHALLENGE_REVIEW_COUNT = "SAVE_CHALLENGE_REVIEW_COUNT";
	public const int REVIEW_VERSION_NO = 1;
	public const int GIMMICK_VERSION_NO = 2;
	public const int STAGE_VERSION_NO = 1;
	public const int APP_VERSION_NO_ANDROID = 1;
	public const int APP_VERSION_NO_IOS = 1;
	public const float BGM_VOLUME = 1.0f;
	public const int REVIEW_START_INTERVAL = 15;
	public const int REVIEW_INTERVAL = 30;
	public enum Language
	{
		Japanese = 0,
		English = 1,
		Korean = 2,
	};

	/// <summary>
	/// This suffix is appended to sprite names to select the English artwork.
	/// </summary>
	public static string TEXTURE_ENGLISH_NAME = "_English";
	
	public static bool IsEnglishLanguage()
	{
		// Every value other than Japanese counts as English here, including Korean (2). A missing
		// key counts as Japanese.
		int languageNo = PlayerPrefs.GetInt("LanguageNo", (int)Language.Japanese);
		if (languageNo == (int)Language.Japanese)
			return false;
		return true;
	}
	
	public static Define.Language GetLanguage()
	{
		// The stored int is cast without a range check, and a missing key gives Japanese.
		return (Define.Language)PlayerPrefs.GetInt("LanguageNo", (int)Language.Japanese);
	}
}

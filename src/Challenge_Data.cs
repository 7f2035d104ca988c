/*
 * Holds static challenge-mode constants and shared counters: tag strings, the default time text,
 * ball name lookups, a play counter and a cycling BGM index. The counters live in static fields,
 * so they last for the whole run and are not saved.
 */
using UnityEngine;
using System.Collections.Generic;

public class Challenge_Data : MonoBehaviour 
{
	public static readonly bool DEBUG = false;	// デバッグフラグ

	public static readonly string DEFAULT_TIME = "00:00.00";

	// タグ
	public static readonly string TAG_BALL = "Ball";
	public static readonly string TAG_BALLOON = "Balloon";

	/// <summary>
	/// Maps an index to a ball key, and that key looks up the display name in the two dictionaries
	/// below.
	/// </summary>
	public static Dictionary<int, string> BallNames = new Dictionary<int, string>()
	{
		{10, "StarBall"}
	};

	public static Dictionary<string, string> BallNameJapanese = new Dictionary<string, string>()
	{
		{"StarBall", "スター"}
	};

	public static Dictionary<string, string> BallNameEnglish = new Dictionary<string, string>()
	{
		{"StarBall", "StarBall"}
	};

	#region プレイカウント

	// プレイカウント管理
	private static int PlayCount = 0;

	public static void AddPlayCount(int _count = 1)
	{
		PlayCount += _count;
	}

	public static int GetPlayCount()
	{
		return PlayCount;
	}

	#endregion

	#region BGM管理

	private static int bgmIndex = 0;

	static readonly private int CHALLENGE_BGM_NUM = 12; // チャレンジBGMの数

	public static AudioManager.BGM_INDEX GetBgmIndex()
	{
		return (AudioManager.BGM_INDEX)bgmIndex;
	}

	public static AudioManager.BGM_INDEX GetBgmIndexNext()
	{
		// Cycles through 1 to 12: at 12 the index becomes 13, which exceeds the count and wraps to
		// 1. Index 0 is returned only before the first call.
		if (++bgmIndex > CHALLENGE_BGM_NUM)
		{
			bgmIndex = 1;
		}

		return GetBgmIndex();
	}

	#endregion
}

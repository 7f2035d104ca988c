/*
 * Plays background music and sound effects by enum index, creating one child GameObject with an
 * AudioSource for each index the first time it is played and reusing it afterwards. Awake loads
 * the on/off flags from PlayerPrefs and allocates the object arrays and the delayed play list, so
 * it must run before any other call. While a flag is 0, the play calls return silently, but stop,
 * pitch and volume calls still act on sources that already exist. Every flag change is written
 * back to PlayerPrefs and saved at once. Update counts down pending play-list entries and plays or
 * stops each one when its wait runs out.
 */
using UnityEngine;

public class AudioManager : SingletonCustom<AudioManager>
{
	public enum AUDIO_TYPE
	{
		SE,
		BGM,
		NONE,
		MAX
	}

	public enum BGM_INDEX
	{
		MENU,
		MAIN01,
		MAIN02,
		MAIN03,
		MAIN04,
		MAIN05,
		MAIN06,
		MAIN07,
		MAIN08,
		MAIN09,
		MAIN10,
		MAIN11,
		MAIN12,
		MAX_NUM
	}

	public enum SE_INDEX
	{
		BUTTON_COMMON,
		BUTTON_START,
		BUTTON_BALL_SELECT,
		BUTTON_CAMERA,
		POINT_GET,
		RELEASE_BALL,
		SWITCH,
		SWITCH_EFFECT,
		CLEAR,
		GAMEOVER,
		MAX_NUM
	}

	/// <summary>
	/// One slot of the delayed play list; a slot is pending while mType is not NONE, and the SE or
	/// BGM setter fills it and marks which index field counts.
	/// </summary>
	private struct tagPlayList
	{
		public AUDIO_TYPE mType;

		public SE_INDEX mSeIndex;

		public BGM_INDEX mBgmIndex;

		public bool mActive;

		/// <summary>
		/// Seconds left before Update fires this entry; for example, 0.5 at 60 frames per second
		/// fires after about 30 frames.
		/// </summary>
		public float mWaitTime;

		public bool mLoopFlg;

		public float mSetTime;

		public float mVolume;

		public tagPlayList(AUDIO_TYPE _type)
		{
			mType = AUDIO_TYPE.NONE;
			mSeIndex = SE_INDEX.MAX_NUM;
			mBgmIndex = BGM_INDEX.MAX_NUM;
			mActive = true;
			mWaitTime = 0f;
			mLoopFlg = false;
			mSetTime = 0f;
			mVolume = 0f;
		}

		/// <summary>
		/// Setting mType to SE is what makes the slot pending, so Update picks it up on the next
		/// frame.
		/// </summary>
		public void tagSePlayList(SE_INDEX _index, bool _active = true, float _waitTime = 0f, bool _loop = false, float _setTime = 0f, float _volume = 1f)
		{
			mType = AUDIO_TYPE.SE;
			mSeIndex = _index;
			mActive = _active;
			mWaitTime = _waitTime;
			mLoopFlg = _loop;
			mSetTime = _setTime;
			mVolume = _volume;
		}

		public void tagBgmPlayList(BGM_INDEX _index, bool _active = true, float _waitTime = 0f, bool _loop = false, float _setTime = 0f, float _volume = 1f)
		{
			mType = AUDIO_TYPE.BGM;
			mBgmIndex = _index;
			mActive = _active;
			mWaitTime = _waitTime;
			mLoopFlg = _loop;
			mSetTime = _setTime;
			mVolume = _volume;
		}
	}

	public const string PREF_BGM_FLG = "PREF_BGM_FLG";

	public const string PREF_SE_FLG = "PREF_SE_FLG";

	/// <summary>
	/// Stored as 0 or 1 so it round-trips through PlayerPrefs.GetInt; the default of 1 means sound
	/// is on for a new player.
	/// </summary>
	private int mBgmFlg;

	private int mSeFlg;

	private GameObject[] mBgmObjs;

	private GameObject[] mSeObjs;

	[SerializeField]
	private AudioClip[] mBgmResources;

	[SerializeField]
	private AudioClip[] mSeResources;

	/// <summary>
	/// Fixed capacity of the delayed play list; Update scans every slot each frame.
	/// </summary>
	private int AUDIO_LIST_NUM = 100;

	private tagPlayList[] mTagPlayLists;

	public void Awake()
	{
		mSeFlg = PlayerPrefs.GetInt(PREF_SE_FLG, 1);
		mBgmFlg = PlayerPrefs.GetInt(PREF_BGM_FLG, 1);
		mTagPlayLists = new tagPlayList[AUDIO_LIST_NUM];
		for (int i = 0; i < AUDIO_LIST_NUM; i++)
		{
			mTagPlayLists[i] = new tagPlayList(AUDIO_TYPE.NONE);
		}
		mBgmObjs = new GameObject[(int)BGM_INDEX.MAX_NUM];
		mSeObjs = new GameObject[(int)SE_INDEX.MAX_NUM];
	}

	public void Update()
	{
		for (int i = 0; i < AUDIO_LIST_NUM; i++)
		{
			if (mTagPlayLists[i].mType != AUDIO_TYPE.NONE)
			{
				// Time.deltaTime is subtracted every frame, so the delay is in seconds rather than
				// frames.
				mTagPlayLists[i].mWaitTime -= Time.deltaTime;
				if (mTagPlayLists[i].mWaitTime <= 0f)
				{
					switch (mTagPlayLists[i].mType)
					{
					case AUDIO_TYPE.SE:
						if (mTagPlayLists[i].mActive)
						{
							SePlay(mTagPlayLists[i].mSeIndex, mTagPlayLists[i].mLoopFlg, mTagPlayLists[i].mSetTime, mTagPlayLists[i].mVolume);
						}
						else
						{
							// An inactive entry stops its sound instead of playing it, so a
							// delayed stop uses the same list.
							SeStop(mTagPlayLists[i].mSeIndex);
						}
						break;
					case AUDIO_TYPE.BGM:
						if (mTagPlayLists[i].mActive)
						{
							BgmPlay(mTagPlayLists[i].mBgmIndex, mTagPlayLists[i].mLoopFlg, mTagPlayLists[i].mSetTime, mTagPlayLists[i].mVolume);
						}
						else
						{
							BgmStop(mTagPlayLists[i].mBgmIndex);
						}
						break;
					}
					// Marking the slot NONE frees it and stops it from firing again on the next
					// frame.
					mTagPlayLists[i].mWaitTime = 0f;
					mTagPlayLists[i].mType = AUDIO_TYPE.NONE;
				}
			}
		}
	}

	public void BgmPlay(BGM_INDEX _bgmIndex, bool _loop = false, float _setTime = 0f, float _volume = 1f, float _pitch = 1f)
	{
		if (mBgmFlg == 0)
		{
			return;
		}
		// The GameObject's implicit bool is false for a null or destroyed object, so a missing
		// source is built again on demand.
		if (!mBgmObjs[(int)_bgmIndex])
		{
			mBgmObjs[(int)_bgmIndex] = new GameObject(_bgmIndex.ToString());
			mBgmObjs[(int)_bgmIndex].transform.parent = transform;
			mBgmObjs[(int)_bgmIndex].AddComponent<AudioSource>();
			mBgmObjs[(int)_bgmIndex].audio.clip = mBgmResources[(int)_bgmIndex];
		}
		if ((int)_bgmIndex < (int)BGM_INDEX.MAX_NUM)
		{
			// time is set before Play so playback starts at _setTime; loop is set after Play and
			// still governs the source.
			mBgmObjs[(int)_bgmIndex].audio.time = _setTime;
			mBgmObjs[(int)_bgmIndex].audio.volume = _volume;
			mBgmObjs[(int)_bgmIndex].audio.pitch = _pitch;
			mBgmObjs[(int)_bgmIndex].audio.Play();
			mBgmObjs[(int)_bgmIndex].audio.loop = _loop;
		}
		else
		{
			Debug.Log("Over Index");
		}
	}

	public void SePlay(SE_INDEX _seIndex, bool _loop = false, float _setTime = 0f, float _volume = 1f, float _pitch = 1f)
	{
		if (mSeFlg == 0)
		{
			return;
		}
		if (!mSeObjs[(int)_seIndex])
		{
			mSeObjs[(int)_seIndex] = new GameObject(_seIndex.ToString());
			mSeObjs[(int)_seIndex].transform.parent = transform;
			mSeObjs[(int)_seIndex].AddComponent<AudioSource>();
			mSeObjs[(int)_seIndex].audio.clip = mSeResources[(int)_seIndex];
		}
		if ((int)_seIndex < (int)SE_INDEX.MAX_NUM)
		{
			mSeObjs[(int)_seIndex].audio.time = _setTime;
			mSeObjs[(int)_seIndex].audio.volume = _volume;
			mSeObjs[(int)_seIndex].audio.pitch = _pitch;
			// A loop or a set start time needs Play, which restarts the single voice; a plain
			// one-off uses PlayOneShot, so quick repeats of the same effect overlap instead of
			// cutting each other off.
			if (_loop || _setTime > 0f)
			{
				mSeObjs[(int)_seIndex].audio.Play();
			}
			else
			{
				mSeObjs[(int)_seIndex].audio.PlayOneShot(mSeObjs[(int)_seIndex].audio.clip);
			}
			mSeObjs[(int)_seIndex].audio.loop = _loop;
		}
		else
		{
			Debug.Log("Over Index");
		}
	}

	public void BgmStop(BGM_INDEX _bgmIndex = BGM_INDEX.MAX_NUM)
	{
		// The default MAX_NUM means every music source created so far.
		if (_bgmIndex == BGM_INDEX.MAX_NUM)
		{
			for (int i = 0; i < mBgmObjs.Length; i++)
			{
				if (mBgmObjs[i])
				{
					mBgmObjs[i].audio.Stop();
				}
			}
		}
		else if ((int)_bgmIndex < (int)BGM_INDEX.MAX_NUM)
		{
			if (mBgmObjs[(int)_bgmIndex])
			{
				mBgmObjs[(int)_bgmIndex].audio.Stop();
			}
		}
		else
		{
			Debug.Log("Over Index");
		}
	}

	public void SeStop(SE_INDEX _seIndex)
	{
		if ((int)_seIndex < (int)SE_INDEX.MAX_NUM)
		{
			if (mSeObjs[(int)_seIndex])
			{
				mSeObjs[(int)_seIndex].audio.Stop();
			}
		}
		else
		{
			Debug.Log("Over Index");
		}
	}

	public bool IsBgmPlaying(BGM_INDEX _bgmIndex)
	{
		if ((int)_bgmIndex < (int)BGM_INDEX.MAX_NUM)
		{
			if (!mBgmObjs[(int)_bgmIndex])
			{
				return false;
			}
			return mBgmObjs[(int)_bgmIndex].audio.isPlaying;
		}
		Debug.Log("Over Index");
		return false;
	}

	public bool IsSePlaying(SE_INDEX _seIndex)
	{
		if ((int)_seIndex < (int)SE_INDEX.MAX_NUM)
		{
			if (!mSeObjs[(int)_seIndex])
			{
				return false;
			}
			return mSeObjs[(int)_seIndex].audio.isPlaying;
		}
		Debug.Log("Over Index");
		return false;
	}

	public void SetBgmFlg(bool _flg)
	{
		// Any true is stored as 1 and false as 0.
		mBgmFlg = ((!_flg) ? 0 : 1);
		PlayerPrefs.SetInt(PREF_BGM_FLG, mBgmFlg);
		PlayerPrefs.Save();
	}

	public void SetSeFlg(bool _flg)
	{
		mSeFlg = ((!_flg) ? 0 : 1);
		PlayerPrefs.SetInt(PREF_SE_FLG, mSeFlg);
		PlayerPrefs.Save();
	}

	public bool GetBgmFlg()
	{
		// Only an exact 1 counts as on.
		return mBgmFlg == 1;
	}

	public bool GetSeFlg()
	{
		return mSeFlg == 1;
	}

	public void ReverseBgmFlg()
	{
		// Any nonzero value becomes 0, so a stray stored value still toggles to off.
		mBgmFlg = ((mBgmFlg != 0) ? 0 : 1);
		PlayerPrefs.SetInt(PREF_BGM_FLG, mBgmFlg);
		PlayerPrefs.Save();
	}

	public void ReverseSeFlg()
	{
		mSeFlg = ((mSeFlg != 0) ? 0 : 1);
		PlayerPrefs.SetInt(PREF_SE_FLG, mSeFlg);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Only changes a source that already exists; the next BgmPlay sets pitch again from its own
	/// argument.
	/// </summary>
	public void ChangeBgmPitch(BGM_INDEX _bgmIndex, float _pitch)
	{
		if ((int)_bgmIndex < (int)BGM_INDEX.MAX_NUM)
		{
			if (mBgmObjs[(int)_bgmIndex])
			{
				mBgmObjs[(int)_bgmIndex].audio.pitch = _pitch;
			}
		}
		else
		{
			Debug.Log("Over Index");
		}
	}

	public void ChangeSePitch(SE_INDEX _seIndex, float _pitch)
	{
		if ((int)_seIndex < (int)SE_INDEX.MAX_NUM)
		{
			if (mSeObjs[(int)_seIndex])
			{
				mSeObjs[(int)_seIndex].audio.pitch = _pitch;
			}
		}
		else
		{
			Debug.Log("Over Index");
		}
	}

	/// <summary>
	/// Like BgmStop, MAX_NUM applies the volume to every existing music source; sources made later
	/// take the volume passed to BgmPlay.
	/// </summary>
	public void SetBgmVolume(float _volume, BGM_INDEX _bgmIndex = BGM_INDEX.MAX_NUM)
	{
		if (_bgmIndex == BGM_INDEX.MAX_NUM)
		{
			for (int i = 0; i < mBgmObjs.Length; i++)
			{
				if (mBgmObjs[i])
				{
					mBgmObjs[i].audio.volume = _volume;
				}
			}
		}
		else if ((int)_bgmIndex < (int)BGM_INDEX.MAX_NUM)
		{
			if (mBgmObjs[(int)_bgmIndex])
			{
				mBgmObjs[(int)_bgmIndex].audio.volume = _volume;
			}
		}
		else
		{
			Debug.Log("Over Index");
		}
	}
}

/*
 * Keeps one persistent debug-settings object: the first instance becomes the static Instance and
 * survives scene loads, and any later copy destroys its own GameObject. IsDebug and IsShowLog
 * combine the master DEBUG switch with a per-type flag or the log flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugManager : MonoBehaviour
{
	public enum DEBUG_TYPE
	{
		MAX
	}

	public bool DEBUG = true;

	[SerializeField]
	public bool DEBUG_LOG;

	public List<string> DEBUG_NAME = new List<string>();

	public List<bool> mDebugFlg = new List<bool>();

	public List<string> mDebugValue = new List<string>();

	private Transform mDebugText;

	[SerializeField]
	public GameObject[] mObjList;

	private static DebugManager instance;

	public static DebugManager Instance
	{
		get
		{
			return instance;
		}
	}

	public List<bool> gsDebugFlg
	{
		get
		{
			return mDebugFlg;
		}
		set
		{
			mDebugFlg = value;
		}
	}

	public List<string> gsDebugValue
	{
		get
		{
			return mDebugValue;
		}
		set
		{
			mDebugValue = value;
		}
	}

	private void Awake()
	{
		if (null == instance)
		{
			instance = this;
			Object.DontDestroyOnLoad(gameObject);
		}
		else
		{
			Object.Destroy(gameObject);
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		ShowDebugText();
	}

	private void ShowDebugText()
	{
	}

	public bool IsDebug(DEBUG_TYPE _type = DEBUG_TYPE.MAX)
	{
		if (_type == DEBUG_TYPE.MAX)
		{
			return DEBUG;
		}
		// Each type is looked up by its enum value, so mDebugFlg needs an entry at that position.
		return DEBUG && mDebugFlg[(int)_type];
	}

	public bool IsShowLog()
	{
		return DEBUG && DEBUG_LOG;
	}
}

/*
 * Debug panel that stays active only when Challenge_Data.DEBUG is true. The debug button toggles
 * the debug anchor and pauses game time while it is open. Other buttons grant points or hide the
 * listed objects before an end-of-frame wait.
 */
using UnityEngine;
using System;
using System.Collections;

public class Challenge_Debug : MonoBehaviour
{
	public GameObject mDebugAnchor;

	private Texture2D mScreenShotTex;

	public GameObject[] mScreenShotDisableObject;

	[SerializeField]
	private TextMesh mTimeText;

	[SerializeField]
	private TextMesh mTestText;

	private DateTime mDateTime;

	private TimeSpan mAddTime;

#region Init
	void Awake()
	{
		gameObject.SetActive(Challenge_Data.DEBUG);
		// Sized to the screen at Awake, so a later resolution change is not reflected.
		mScreenShotTex = new Texture2D(Screen.width , Screen.height, TextureFormat.ARGB32, false);
	}
#endregion

	void Update()
	{
	}

	public void ClickDebugButton()
	{
		mDebugAnchor.SetActive(!mDebugAnchor.activeSelf);

		if (mDebugAnchor.activeSelf == true)
		{
			// A timeScale of 0 freezes physics and time-scaled motion while the panel is open;
			// closing the panel restores 1.
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}

	public void ClickAllClear()
	{
	}

	public void ClickAllReset()
	{
	}

	public void ClickOneClear()
	{
	}

	public void ClickOneAreaClear()
	{
	}

	public void Click1000PGet()
	{
		GameSaveData.AddGamePoint(1000);
	}

	public void ClickScreenShot()
	{
		for (int i = 0; i < mScreenShotDisableObject.Length; i++) { mScreenShotDisableObject[i].SetActive(false); }

		StartCoroutine(ScreenShot());
	}

	private IEnumerator ScreenShot()
	{
		yield return new WaitForEndOfFrame();
	}

	public void ClickTest()
	{
	}
}

/*
 * Stand-in for the native dialog plugin: a select dialog shows the message with the labels set
 * by SetLabel and answers, on a later frame, with the choice the host made (no by default).
 */
using System;
using UnityEngine;

public class DialogManager
{
	static DialogManager sInstance;
	public static DialogManager Instance => sInstance ?? (sInstance = new DialogManager());

	/// <summary>The host's choice in the next dialogs: true = decide.</summary>
	public bool Answer;

	string mDecide, mCancel;

	public void SetLabel(string decide, string cancel, string close)
	{
		mDecide = decide; mCancel = cancel;
	}

	public void ShowSelectDialog(string msg, Action<bool> callback)
	{
		bool answer = Answer;
		Debug.Log("DialogManager: " + msg + " [" + mDecide + " / " + mCancel + "] -> " + (answer ? mDecide : mCancel));
		Host.Later(() => callback?.Invoke(answer));
	}
}

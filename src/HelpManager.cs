/*
 * Holds one language's help page objects for Scene_Help to step through.
 */
using UnityEngine;

// ヘルプマネージャー
public class HelpManager : MonoBehaviour
{
	public GameObject[]	mHelpList;				// ヘルプオブジェクトリスト

	// ヘルプオブジェクトリスト取得
	public GameObject[] GetHelpList()
	{
		return mHelpList;
	}
}

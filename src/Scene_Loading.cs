/*
 * Switches straight to the main scene as soon as this object wakes.
 */
using UnityEngine;

// ロードシーン
public class Scene_Loading : MonoBehaviour
{	
	void Awake()
	{
		// メインに移行
		Application.LoadLevel("Scene_Main");
	}
}

/*
 * Start sets this object's active state to mStartVisibleFlg, so a false value hides the object
 * once it has started.
 */
using UnityEngine;

//================================================
// ゲームオブジェ制御
//================================================
public class GameObjectController : MonoBehaviour {
	// 開始時点での表示設定用変数
	public bool mStartVisibleFlg = false;

	void Start () {
		gameObject.SetActive(mStartVisibleFlg);
	}
	
	void Update () {
	}
}

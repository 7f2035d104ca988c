/*
 * Awake tints this object's Renderer material with mColor; reading .material gives the renderer
 * its own material instance.
 */
using UnityEngine;

//================================================
// TextMashに色を設定
//================================================
public class TextColor : MonoBehaviour {
	// 色指定用変数
	public Color mColor;

	// Use this for initialization
	void Awake () {
		GetComponent<Renderer>().material.color = mColor;
	}
}

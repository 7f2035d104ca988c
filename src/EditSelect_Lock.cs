/*
 * Greys out the point label and the lock sprite so that a stage left locked looks disabled.
 * Nothing here sets the colours back.
 */
using UnityEngine;

public class EditSelect_Lock : MonoBehaviour {
    [SerializeField, Header("1000P")] TextMesh mText = null;
    [Header("鍵画像")]
    [SerializeField] tk2dSpriteController mLock = null;
    //=============================================================================
    // アンロックできなかったステージにする
    //=============================================================================
    public void DontUnlock() {
        mText.color = Color.gray;
        mLock.SpriteColor = Color.gray;
    }
}

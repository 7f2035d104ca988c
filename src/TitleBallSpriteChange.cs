/*
 * Each time it is enabled, shows the currently selected ball on this sprite, using the ball name
 * with every "Trail" removed as the sprite name.
 */
using UnityEngine;

public class TitleBallSpriteChange : MonoBehaviour {

    private tk2dSprite m_Sprite;

	// Use this for initialization
	void OnEnable () {
        if( m_Sprite == null )
        {
            m_Sprite = GetComponent<tk2dSprite>();
        }
        string path = Scene_Challenge.GetSelectBallName().Replace("Trail", string.Empty);
        m_Sprite.SetSprite(path);
	}
}

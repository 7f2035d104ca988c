/*
 * Slides this object into its resting position each time it is enabled, starting FROM_POS away, in
 * world or local space. Awake records the resting position once. OnEnable resets the object to
 * that position and starts the iTween moves, and iTween calls OnFinished by name, which raises
 * m_OnFinished. With ONCE_PLAY, mPlayFlg stays set after the first play, so later enables skip the
 * slide.
 */
using UnityEngine;
using UnityEngine.Events;

public class ButtonDirection : MonoBehaviour {

    [System.Serializable]
    public class MoveEndEvent : UnityEvent { }

    [SerializeField, Header( "移動前" )]
    private Vector2 FROM_POS;
    [SerializeField, Header( "移動時間" )]
    private float MOVE_TIME;
    [SerializeField, Header( "遅延時間" )]
    private float DELAY_TIME;
    [SerializeField, Header( "ローカル座標" )]
    private bool IS_LOCAL;
    [SerializeField, Header( "移動曲線")]
    private iTween.EaseType EASE_TYPE;
    [SerializeField, Header("一度のみ再生")]
    private bool ONCE_PLAY = false;
    
    private bool mPlayFlg = false;
    [SerializeField, Header("")]
    float SetY = 0;
    
    private Vector3 mDefPos = new Vector3();

    [SerializeField]
    private MoveEndEvent m_OnFinished = new MoveEndEvent();

	void Awake()
	{
	    if (SetY != 0) {
            transform.SetLocalPositionY(SetY);
        }
	    if ( IS_LOCAL == false )
        {
            mDefPos = transform.position;
        } else {
            mDefPos = transform.localPosition;
        }
	}

    void OnEnable()
    {
        if( mPlayFlg == true && ONCE_PLAY == true )
        {
            return;
        }

        if ( IS_LOCAL == false )
        {
            // Starting from the recorded position keeps a slide cut short by OnDisable from
            // shifting where the next one ends.
            transform.position = mDefPos;
        } else {
            transform.localPosition = mDefPos;
        }
        iTween.MoveTo( gameObject, iTween.Hash(
            iTween.PARAM_LIST.X, mDefPos.x + FROM_POS.x,
            iTween.PARAM_LIST.Y, mDefPos.y + FROM_POS.y,
            iTween.PARAM_LIST.IS_LOCAL, IS_LOCAL,
            iTween.PARAM_LIST.TIME, 0.0f )
        );

        Vector3 v = ( IS_LOCAL == true ) ? transform.localPosition : transform.position;
        // MoveFrom places the object at v + FROM_POS and tweens it back to v; with FROM_POS (0,
        // -200) it comes in from 200 units below after DELAY_TIME.
        iTween.MoveFrom( gameObject, iTween.Hash( 
            iTween.PARAM_LIST.X, v.x + FROM_POS.x,
            iTween.PARAM_LIST.Y, v.y + FROM_POS.y,
            iTween.PARAM_LIST.TIME, MOVE_TIME,
            iTween.PARAM_LIST.DELAY, DELAY_TIME,
            iTween.PARAM_LIST.EASE_TYPE, EASE_TYPE,
            iTween.PARAM_LIST.IS_LOCAL, IS_LOCAL,
            iTween.PARAM_LIST.CALL_END_METHOD, "OnFinished",
            iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject
            ) );

        mPlayFlg = true;
    }

    void OnFinished()
    {
        m_OnFinished.Invoke();

        if( ONCE_PLAY == false )
        {
            mPlayFlg = false;
        }
    }

    void OnDisable()
    {
        if( ONCE_PLAY == false )
        {
            mPlayFlg = false;
        }

        iTween.Stop( gameObject );
    }
}

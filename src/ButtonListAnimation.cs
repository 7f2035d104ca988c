/*
 * Fans a row of buttons out to the left and back again. The settings button toggles the row, and
 * any touch release that misses both the list and this object closes it. StartAnimation flips
 * mIsListShow and tweens every button in local x, and both Update and ClickSettingsButton go
 * through it. OnDisable snaps all buttons home and marks the list closed.
 */
using UnityEngine;

public class ButtonListAnimation : MonoBehaviour {

    [SerializeField, Header( "演出時間" )]
    private float ANI_TIME;

    [SerializeField, Header( "ボタン" )]
    private tk2dSpriteController[] mButton;

    [SerializeField, Header( "移動距離" )]
    private float MOVE_DISTANCE;
    [SerializeField, Header( "TimeScale無視" )]
    private bool IGNORE_TIME_SCALE = false;

    //リストが開いているか
    private bool mIsListShow = false;

    void Update()
    {
        if( mIsListShow == true && SingletonCustom<TouchManager>.Instance.CheckTouchUp() == true )
        {
            // A release on one of the list's own buttons or on this object returns early, leaving
            // the list open for that click.
            for( int i = 0; i < mButton.Length; i++ )
            {
                if( SingletonCustom<TouchManager>.Instance.CheckHitObject( mButton[ i ].gameObject ) == true )
                {
                    return;
                }
            }
            if ( SingletonCustom<TouchManager>.Instance.CheckHitObject( gameObject ) == true )
            {
                return;
            }

            StartAnimation();   
        }
    }

    void OnDisable()
    {
        for( int i = 0; i < mButton.Length; i++ )
        {
            iTween.Stop( mButton[ i ].gameObject );
            // Stopping the tween before zeroing x means the list reopens from the closed layout
            // after it is enabled again.
            mButton[i].transform.SetLocalPositionX( 0.0f );
        }
        mIsListShow = false;
    }

    //設定ボタン
    public void ClickSettingsButton()
    {
        StartAnimation();

        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
    }

    private void StartAnimation()
    {
        mIsListShow = !mIsListShow;
        if ( mIsListShow == true )
        {
            //リストが開いている場合
            for( int i = 0; i < mButton.Length; i++ )
            {
                // Button i goes to x = -MOVE_DISTANCE * (i + 1): with MOVE_DISTANCE 80, the
                // buttons land at -80, -160 and -240, each one step further left.
                iTween.MoveTo( mButton[i].gameObject, iTween.Hash(
                    iTween.PARAM_LIST.X, -MOVE_DISTANCE * ( i + 1 ),
                    iTween.PARAM_LIST.TIME, ANI_TIME,
                    iTween.PARAM_LIST.IS_LOCAL, true,
                    iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack,
                    iTween.PARAM_LIST.IGNORE_TIME_SCLAE, IGNORE_TIME_SCALE
                    ) );
            }
        } else {
            //リストが閉じている場合
            for( int i = 0; i < mButton.Length; i++ )
            {
                iTween.MoveTo( mButton[i].gameObject, iTween.Hash(
                    iTween.PARAM_LIST.X, 0,
                    iTween.PARAM_LIST.TIME, ANI_TIME,
                    iTween.PARAM_LIST.IS_LOCAL, true,
                    iTween.PARAM_LIST.IGNORE_TIME_SCLAE, IGNORE_TIME_SCALE
                    ) );
            }
        }
    }
}

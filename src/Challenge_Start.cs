/*
 * Plays the intro as a chain of states advanced by SetState and timed by mStateTime. STATE_START
 * shows all texts at full alpha. After FALL_TIME the eraser slides left for ERASER_MOVE_TIME, the
 * texts fade over DELETE_TIME, and then an empty end state holds.
 */
using UnityEngine;

public class Challenge_Start : StateBaseClass
{
    public tk2dSpriteController[] mStartText;

    public Transform mStartEraser;

    private float textScale ;

    public float SCALE_TIME = 0.3f;

    public float FADE_DELAY = 0.2f;

    public float FALL_SPEED = 5000f;

    public float FALL_TIME = 1f;

    public float ERASER_MOVE_SPEED = 3f;

    public float ERASER_MOVE_TIME = 2f;

    public float DELETE_TIME = 0.5f;

    public float DELETE_DELAY = 0.5f;

    public override void Init()
    {
    }
    public void STATE_START()
    {
        SetState(StateFallTextInit, StateFallText, false);
        for (int i = 0; i < mStartText.Length; i++)
        {
            mStartText[i].ColorA = 1f;
            mStartText[i].gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// 今の所なし
    /// </summary>
    private void StateFallTextInit()
    {
    }
    /// <summary>
    /// 画面外から☆CHALLENGE☆落ちてくる&パーティクル
    /// </summary>
    private void StateFallText()
    {

        //画面外から文字が出て来るまで
        if (mStateTime >= FALL_TIME)
        {
            // The scale loop below still runs on the frame the state changes.
            SetState(StateEraserCrashInit, StateEraserCrash, false);
        }
        for (int i = 0; i < mStartText.Length; i++)
        {
            // textScale holds the last value given to UpdateHandler.
            mStartText[i].SetScale(textScale);

        }
    }

    private void StateEraserCrashInit()
    {
    }

    /// <summary>
    /// 文字が生成 → 消しゴム登場 → ぶつかる
    /// 文字が動かない/消しゴムが一定の距離で止まる
    /// </summary>
    private void StateEraserCrash()
    {
        CalcManager.mCalcVector3 = mStartEraser.position;
        // At speed 3 and 60 fps the eraser moves about 0.05 units per frame, about 6 units left
        // over 2 seconds.
        CalcManager.mCalcVector3.x -= ERASER_MOVE_SPEED * Time.deltaTime; ;
        mStartEraser.position = CalcManager.mCalcVector3;

        if (mStateTime > ERASER_MOVE_TIME)
        {
            SetState(StateDestroyInit, StateDestroy, false);
        }
    }


    private void StateDestroyInit()
    {
    }

    private void StateDestroy()
    {
        // 文字が消えていく(フェードアウト)
        for (int i = 0; i < mStartText.Length; i++)
        {
            // With DELETE_TIME 0.5, alpha is 0.5 at 0.25 seconds.
            mStartText[i].ColorA = 1f - mStateTime / DELETE_TIME;
        }
        if (mStateTime >= DELETE_TIME)
        {
            for (int i = 0; i < mStartText.Length ; i++)
            {
                // Alpha is forced to exactly 0 because the last frame may overshoot below zero.
                mStartText[i].ColorA = 0f;
            }
            SetState(StateEndInit,StateEnd, false);
        }
    }

    private void StateEndInit()
    {

    }

    private void StateEnd()
    {
    }

    public float GetDirectionTime()
    {
        // With the defaults, 0.3 + 0.2×5 + 0.5 + 0.5 = 2.3 seconds.
        return SCALE_TIME + FADE_DELAY * 5 + DELETE_DELAY + DELETE_TIME;
    }


    private void UpdateHandler(float value)
    {
        textScale = value;              
    }

    

}

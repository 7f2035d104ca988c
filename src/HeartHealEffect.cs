/*
 * Plays a ring of particles that either contract into an anchor or spread out from it, with a
 * ripple effect in the spreading case. Play builds the particles through Init and then sets their
 * start positions. Update moves them over PLAY_TIME, turns the anchor, and steps each system by
 * hand with unscaled time.
 */
using UnityEngine;

/// <summary>
/// ハート回収・減少型を同一化する目的で使用する
/// 回収であれば反転して使用
/// </summary>
public class HeartHealEffect : MonoBehaviour
{
    // Use this for initialization
    void Init()
    {
        // Both arrays are rebuilt and new particles are instantiated on every Play, because Play
        // calls Init.
        mMoveVec            = new Vector3[HEAL_EFFECT_NUM];
        mHealEffect         = new ParticleSystem[HEAL_EFFECT_NUM];
        mMoveVec[0]         = Vector3.up;
        for(int i = 1; i < mMoveVec.Length; ++i)
        {
            // Each direction is derived from the previous one with a step of -360/N degrees. The
            // default N of 5 gives a step of -72 degrees, starting from up.
            mMoveVec[i] = CalcManager.PosRotation2D(mMoveVec[i - 1], CalcManager.mVector3Zero, -360.0f / HEAL_EFFECT_NUM, CalcManager.AXIS.Z);
        }
        CalcManager.mCalcVector3 = CalcManager.mVector3Zero;
        //Zを少しだけ後ろにもっていく
        CalcManager.mCalcVector3.z = -10f;
        for (int i = 0; i < mMoveVec.Length; ++i)
        {
            mHealEffect[i]        = Instantiate(mHealEffectPref, mHealEffectAnchor.position + CalcManager.mCalcVector3, Quaternion.identity);
            mHealEffect[i].transform.parent = mHealEffectAnchor;
        }
        // Starting at PLAY_TIME keeps Update from moving anything until Play resets the timer.
        mPlayTime   = PLAY_TIME;
    }

    public void Play(bool _show)
    {
        Init();
        mShowEffectFlg = _show;
        for (int i = 0; i < mMoveVec.Length; ++i)
        {
            // With _show set, the particles start on the ring at distance mMoveLength. Otherwise
            // they start at the z-offset centre.
            mHealEffect[i].transform.localPosition = mShowEffectFlg ? mMoveVec[i] * mMoveLength : CalcManager.mCalcVector3;
            mHealEffect[i].Play();
        }
        mPlayTime       = 0;
        if(!mShowEffectFlg)
        {
            mWaveEffect.Play();
        }
    }

    void Update()
    {
        if(mPauseFlg)
        {
            return;
        }
        // Unscaled time keeps the effect running while the time scale is zero.
        mPlayTime += Time.unscaledDeltaTime;
        if (mPlayTime < PLAY_TIME)
        {
            for (int i = 0; i < mMoveVec.Length; ++i)
            {
                if (mShowEffectFlg)
                {
                    // The particles move in toward the anchor. With mMoveLength 2 and PLAY_TIME 1,
                    // they sit at distance 1.5 after 0.25 seconds.
                    mHealEffect[i].transform.SetLocalPosition(mMoveVec[i].x * mMoveLength * (1 - (mPlayTime / PLAY_TIME)), mMoveVec[i].y * mMoveLength * (1 - (mPlayTime / PLAY_TIME)), mMoveVec[i].z * mMoveLength * (1 - (mPlayTime / PLAY_TIME)));
                }
                else
                {
                    // The particles spread outward, scaled by REDUCE_EFFECT_CORR. With the same
                    // values they sit at 0.5 after 0.25 seconds.
                    mHealEffect[i].transform.SetLocalPosition(mMoveVec[i].x * mMoveLength * (mPlayTime / PLAY_TIME) * REDUCE_EFFECT_CORR, mMoveVec[i].y * mMoveLength * (mPlayTime / PLAY_TIME) * REDUCE_EFFECT_CORR, mMoveVec[i].z * mMoveLength * (mPlayTime / PLAY_TIME) * REDUCE_EFFECT_CORR);

                }
            }
            mHealEffectAnchor.AddEulerAnglesZ(-mRotSpeed * Time.unscaledDeltaTime);
        }
        //明示的に更新
        for (int i = 0; i < mMoveVec.Length; ++i)
        {
            // The particles are advanced manually with restart false on every frame, including
            // after PLAY_TIME has passed, so emission continues without the normal scaled clock.
            mHealEffect[i].Simulate(Time.unscaledDeltaTime, true, false);
        }
        if (!mShowEffectFlg)
        {
            mWaveEffect.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }

    [SerializeField, Header("粒子数")]
    int HEAL_EFFECT_NUM = 5;
    [SerializeField, Header("回復エフェクト")]
    ParticleSystem mHealEffectPref;
    ParticleSystem[] mHealEffect;

    [SerializeField, Header("エフェクト生成アンカー")]
    Transform mHealEffectAnchor;

    [SerializeField, Header("波紋エフェクト")]
    ParticleSystem mWaveEffect;

    [SerializeField, Header("移動距離")]
    float mMoveLength;
    [SerializeField, Header("回転速度")]
    float mRotSpeed;
    [SerializeField, Header("再生時間")]
    float PLAY_TIME;

    float REDUCE_EFFECT_CORR = 1;

    float mPlayTime;
    Vector3[] mMoveVec;
    bool mShowEffectFlg;
    public int mEffectNo;
    bool mPauseFlg;
}

/*
 * Spins a target body at a settable speed while pinning it in place, and freezes while stopped or
 * while the game is paused.
 */
using UnityEngine;

/// <summary>
/// エディット用オブジェクト[Cross]
/// 障害物ギミック
/// </summary>
public class EditObj_Cross : StageEventBase
{
    public float RotationSpeed
    {
        get
        {
            return m_RotationSpeed;
        }
    }

    // Use this for initialization
    void Start () {
        //Transform の取得
        if (m_Target == null)
        {
            // Without an assigned target, the object rotates itself.
            m_Target = transform;
        }
        //初期位置の取得
        startPosition = m_Target.localPosition;
        mRotTime      = 0.0f;
    }

    // Update is called once per frame
    void Update () {
        if(isStop)
        {
            return;
        }
        if(StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME))
        {
            return;
        }

        // The angle comes from accumulated time, not a per-frame step. With speed 90 and a local x
        // scale of 2, it turns 45 degrees per second, so it reaches 90 after 2 seconds.
        mRotTime += Time.deltaTime;
        //回転
        m_Target.rigidbody2D.MoveRotation(mRotTime * (RotationSpeed / transform.localScale.x));
        //位置固定
        m_Target.localPosition = startPosition;
    }

    public void SetSpeed(float _speed)
    {
        m_RotationSpeed = _speed;
    }
    Vector3 startPosition;

    [SerializeField]
    Transform m_Target;
    [SerializeField]
    float m_RotationSpeed;

    float mRotTime;
}

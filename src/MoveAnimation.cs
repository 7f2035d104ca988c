/*
 * Moves the object's local position from m_StartPos to m_EndPos over m_Duration seconds,
 * optionally after m_Delay, and then stops, restarts or reverses according to m_RepeatType. Play
 * schedules Init through Invoke. Init stamps the start time and sets the Play state. While
 * playing, each Update calls Move, which interpolates by elapsed time and hands off to CloseCheck
 * once the duration has passed. Three context-menu methods let the endpoints be captured from the
 * transform, and the start point previewed on it, in the editor.
 */
using UnityEngine;

public class MoveAnimation : MonoBehaviour {
    [SerializeField]
    private RepeatType m_RepeatType;
    [SerializeField]
    private float m_Duration;
    [SerializeField]
    private float m_Delay;
    [SerializeField]
    private Vector3 m_StartPos;
    [SerializeField]
    private Vector3 m_EndPos;

    private PlayState m_PlayState;
    [SerializeField]
    private bool m_PlayOnAwake = true;

    /// <summary>
    /// Baseline for elapsed time, taken from Time.timeSinceLevelLoad; Init overwrites it only when
    /// the state is Stop.
    /// </summary>
    private float m_StartTime = -1;

    // Use this for initialization
    void Start () {
        if (m_PlayOnAwake)
        {
            Play();
        }
    }

    // Update is called once per frame
    void Update () {
        if (m_PlayState != PlayState.Play)
        {
            return;
        }

        Move();
    }

    private void Move()
    {
        float elapsedTime = Time.timeSinceLevelLoad - m_StartTime;
        // Example: with start (0,0,0), end (10,0,0), a 2 s duration and 0.5 s elapsed, rate is
        // 0.25 and the position is (2.5,0,0). Vector3.Lerp clamps rate to 0..1, so late frames
        // never overshoot the end.
        float rate = elapsedTime / m_Duration;

        //値を線形保管する (例) A地点からB地点まで自然に移動する値をだす
        transform.localPosition = Vector3.Lerp(m_StartPos, m_EndPos, rate);

        //スライド完了時の処理
        if (elapsedTime >= m_Duration)
        {
            // With a duration of 0 this also runs on the first playing frame, because elapsedTime
            // is not negative once Init has stamped the start time.
            CloseCheck();
        }
    }

    private void CloseCheck()
    {
        //補正値を加える
        transform.localPosition = m_EndPos;
        
        //アニメーション停止
        Stop();

        //リピートしない場合はスキップ
        if (m_RepeatType == RepeatType.OneWay)
        {
            return;
        }

        //往復はリバース
        if (m_RepeatType == RepeatType.PingPong)
        {
            // PingPong swaps the endpoints so the next pass runs back. Any other non-OneWay type
            // skips the swap and replays from the same m_StartPos.
            Reverse();
        }

        //再生
        Play();
    }



    public void Play()
    {
        // Init runs by name after m_Delay seconds. Until then the state is unchanged, so an
        // animation stopped by CloseCheck stays still through the delay.
        Invoke("Init", m_Delay);
    }

    public void Stop()
    {
        m_PlayState = PlayState.Stop;
    }

    public void Pause()
    {
        m_PlayState = PlayState.Pause;
    }

    public void Init()
    {
        // Only a stop resets the clock. Resuming after Pause keeps the old m_StartTime, so the
        // time spent paused still counts toward elapsedTime.
        if (m_PlayState == PlayState.Stop)
        {
            m_StartTime = Time.timeSinceLevelLoad;
        }

        m_PlayState = PlayState.Play;
    }

    private void Reverse()
    {
        MathfExtensions.Swap(ref m_StartPos, ref m_EndPos);
    }


    [ContextMenu("SetStartPosition")]
    private void SetStartPosition()
    {
        m_StartPos = transform.localPosition;
    }

    [ContextMenu("SetEndPosition")]
    private void SetEndPosition()
    {
        m_EndPos = transform.localPosition;
    }

    [ContextMenu("MoveStartPosition")]
    private void MoveStartPosition()
    {
        transform.localPosition = m_StartPos;
    }
}

/*
 * Extends and retracts a piston by oscillating its x scale, after an optional start delay. It can
 * stop after one cycle, and Play restarts it. Every frame it also moves a linked object to a
 * marker point.
 */
using UnityEngine;

/// <summary>
/// エディット配置オブジェクト[ピストンブロック]
/// </summary>
public class EditObj_PistonBlock : MonoBehaviour
{
    const float Tolerance = 5;

    // Use this for initialization
    void Start()
    {
        // Starts at its rest size: x 0.3 and y 1.
        transform.SetLocalScaleY(1);
        transform.SetLocalScaleX(0.3f);
        if (m_Target != null && m_pistonBarPos != null)
        {
            m_Target.transform.position = m_pistonBarPos.position;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (move == true && m_Delay <= 0)
        {
            sumTime += Time.deltaTime;
            // PingPong runs between 0 and size-1 at twice size/m_AroundTime per second. With size
            // 5 and m_AroundTime 2, x reaches 4.3 at 0.8 seconds and returns to 0.3 at 1.6
            // seconds.
            transform.SetLocalScaleX(0.3f + Mathf.PingPong((sumTime * mObjData.GetSize(true).y / m_AroundTime) * 2, mObjData.GetSize(true).y - 1));
            if (m_Once)
            {
                if (sumTime > m_AroundTime)
                {
                    // In once mode, movement ends after m_AroundTime and the piston snaps back to
                    // its rest width.
                    move = false;
                    transform.SetLocalScaleX(0.3f);
                }
            }
        }
        // The delay keeps decreasing after it passes zero, and Play does not restore it, so a
        // replay starts immediately.
        m_Delay -= Time.deltaTime;
        if (m_Target != null && m_pistonBarPos != null)
        {
            // This runs after the scale change, so the linked object follows the marker's new
            // position.
            m_Target.transform.position = m_pistonBarPos.position;
        }
    }

    public void Play()
    {
        move = true;
        sumTime = 0;
    }

    [SerializeField]
    float targetSize;
    //今何秒たっているか
    float sumTime = 0;
    [SerializeField]
    float m_AroundTime;
    [SerializeField]
    float m_Delay;
    [SerializeField]
    bool m_Once;
    [SerializeField]
    bool move = true;

    [SerializeField]
    Transform m_pistonBarPos;
    [SerializeField]
    GameObject m_Target;

    [Header("オブジェクトデータ")]
    [SerializeField]
    StageEdit_Obj mObjData;
}

using UnityEngine;
using System;


/// <summary>
/// 補間の種類
/// </summary>
public enum LerpType
{
    /// <summary>
    /// 1回だけ
    /// </summary>
    Once,
    /// <summary>
    /// 往復
    /// </summary>
    Reverse,
    /// <summary>
    /// 指定回数
    /// </summary>
    Loop,
    /// <summary>
    /// 無限ループ
    /// </summary>
    LoopInfinity,
}

/// <summary>
/// Holds start, end, duration and mode. Next turns the time elapsed since startTime into a clamped
/// progress Factor and then returns GetLerp's result, which is a new T that uses neither endpoint.
/// </summary>
public class Lerp<T> where T : IConvertible, new()
{

    T start;
    T end;

    float time;
    LerpType type;
    float m_Factor;
    public float Factor
    {
        get
        {
            return m_Factor;
        }
    }

    System.DateTime startTime;

    public void Create(T _start, T _end, float _time)
    {
        Create(_start, _end, _time, LerpType.Once);
    }

    public void Create(T _start, T _end, float _time, LerpType _type)
    {
        start = new T();
        start = _start;
        end = new T();
        end = _end;
        time = _time;
        type = _type;
    }

    private T Next()
    {
        TimeSpan ts = System.DateTime.Now - startTime;

        // With time 2, one second elapsed gives 0.5 and three seconds give 1.5, clamped to 1. A
        // time of 0 gives infinity, which is also clamped to 1, whenever any time has elapsed.
        m_Factor = (float)ts.TotalSeconds / time; // 進み具合を求める

        if (Factor > 1f)
        {
            m_Factor = 1f;
        }

        T val = GetLerp();
        return val;
    }

    private T GetLerp()
    {
        T val = new T();

        return val;
    }

    void Reverse()
    {
    }

}

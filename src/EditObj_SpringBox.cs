/*
 * A spring box built from one controller (MAIN_FLG set) and its bar objects of the same class.
 * Each bar detects ball contact on its own face and raises a flag. The controller's Update
 * launches that ball along the bar's direction and clears the flag.
 */
using UnityEngine;

/// <summary>
/// エディット用オブジェクト[バネ]
/// 障害物ギミック
/// </summary>
public class EditObj_SpringBox : MonoBehaviour
{
    void Update()
    {
        // Only the controller launches balls; bars only detect contact.
        if (MAIN_FLG)
        {
            //2本ぶん回す
            for (int i = 0; i < mBar.Length; ++i)
            {
                if (mBar[i].gsSpringFlg)
                {
                    if (m_Animator != null)
                    {
                        m_Animator.Play("SpringBox");
                    }
                    //１回目の向きで飛ばす
                    CalcManager.mCalcVector3.z = (transform.eulerAngles.z + 90.0f + 180 * i) * Mathf.Deg2Rad;
                    //三角関数で角度を出す(XY)
                    CalcManager.mCalcVector3.x = Mathf.Cos(CalcManager.mCalcVector3.z);
                    CalcManager.mCalcVector3.y = Mathf.Sin(CalcManager.mCalcVector3.z);
                    // Clears the z component, which held the angle in radians.
                    CalcManager.mCalcVector3 = new Vector3(CalcManager.mCalcVector3.x, CalcManager.mCalcVector3.y, 0);
                    mBar[i].gsBall.rigidbody2D.AddForce(CalcManager.mCalcVector3 * m_SpringPower, ForceMode2D.Impulse);
                    //バネフラグOFF
                    mBar[i].gsSpringFlg = false;
                    //ループ抜け防止
                    if (mReverseCnt != i)
                    {
                        // With two bars and a count starting at 0, a bar-0 launch does not rotate.
                        // A bar-1 launch flips the box 180 degrees and sets the count to (1+1)%2 =
                        // 0.
                        transform.Rotate(0, 0, 180);
                        mReverseCnt = (i + 1) % mBar.Length;
                    }
                }
            }
        }
    }

    void OnCollisionEnter2D(Collision2D _col)
    {
        //メイン処理側では判定しない
        if (MAIN_FLG)
        {
            return;
        }
        if (_col.gameObject.tag != Challenge_Data.TAG_BALL && _col.gameObject.tag != "EditMoveObject")
        {
            return;
        }
        // The ball is parented to this bar only briefly, so its localPosition is measured in the
        // bar's space. Every path below restores the original parent.
        mBallParent = _col.transform.parent;
        _col.transform.parent = transform;
        //棒の判定を変える
        if (transform.name == "BoxSprite")
        {
            // A bar named BoxSprite accepts contacts in the -90 to 90 degree range. Any other bar
            // accepts 90 to 270.
            if (!CalcManager.CheckRotArea(CalcManager.mVector3Zero, _col.transform.localPosition, -90f, 90f))
            {
                _col.transform.parent = mBallParent;
                return;
            }
        }
        else
        {
            if (!CalcManager.CheckRotArea(CalcManager.mVector3Zero, _col.transform.localPosition, 90f, 270f))
            {
                _col.transform.parent = mBallParent;
                return;
            }
        }
        _col.transform.parent = mBallParent;
        // Stores the flag and the ball for the controller to pick up through gsSpringFlg and
        // gsBall.
        mSpringFlg = true;
        mBall = _col.gameObject;
    }

    public bool gsSpringFlg
    {
        set
        {
            mSpringFlg = value;
        }
        get
        {
            return mSpringFlg;
        }
    }

    public GameObject gsBall
    {
        set
        {
            mBall = value;
        }
        get
        {
            return mBall;
        }
    }

    [SerializeField]
    private Animator m_Animator;

    [Header("板"), SerializeField]
    EditObj_SpringBox[] mBar;

    [Header("メイン処理フラグ"), SerializeField]
    bool MAIN_FLG;

    bool mSpringFlg;
    GameObject mBall;

    /// <summary>
    /// ボール一時保存
    /// </summary>
    Transform mBallParent;
    /// <summary>
    /// ボール参照カウント
    /// </summary>
    int mReverseCnt;

    [SerializeField]
    private float m_SpringPower = 5;
}

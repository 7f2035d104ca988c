/*
 * Drives touch scrolling of a target object along up to three local axes. Scrolling has inertia,
 * is clamped between a start position and an end anchor, allows optional overshoot, and can snap
 * to anchor points. Start records the start position and enters StateScrollCheck. Each
 * StateScrollCheck call turns TouchManager drag deltas into a decaying velocity, then moves and
 * clamps the object. On release it either hands off to StateAutoScroll, toward an anchor chosen by
 * CheckClosestObj or toward a bound, or lets the glide die out. StateAutoScroll eases the object
 * toward mAutoScrollPos and returns to StateScrollCheck within 1 unit. Scratch work goes through
 * the shared mCalcVector3 field of the TouchManager singleton.
 */
using UnityEngine;

/// <summary>
/// The running state method is chosen through SetState from StateBaseClass. Start must run first,
/// as it fills mStartPos, mEndPos and the anchor buffer.
/// </summary>
public class ScrollManager : StateBaseClass
{
    // スクロール ON/OFF
    public SCROLL_TYPE mScrollTypeVertical;             // ★ 垂直スクロール
    public SCROLL_TYPE mScrollTypeHorizon;              // ☆ 水平スクロール
    public SCROLL_TYPE mScrollTypeDepth;                // ● 奥行きスクロール

    /// <summary>
    /// Values are distinct bits, 2 through 64 with bit 1 unused, so they can also be OR-ed into
    /// mOverFlg to mark which bound was reached.
    /// </summary>
    public enum SCROLL_TYPE
    {
        NONE = 0,           // なし
        UP = 1 << 1,        // 上スクロール
        DOWN = 1 << 2,      // 下スクロール
        LEFT = 1 << 3,      // 左スクロール
        RIGHT = 1 << 4,     // 右スクロール
        NEAR = 1 << 5,      // 手前スクロール
        FAR = 1 << 6       // 奥スクロール
    }

    // スクロールさせる対象
    public GameObject mScrollObj;       // 対象本体
    /// <summary>
    /// Local position of mScrollObj when the current drag passed EFFECTIVE_NEED_LENGTH;
    /// CheckClosestObj measures travel from it.
    /// </summary>
    private Vector3 mScrollObjPosBuf;   
    public GameObject mEndAnchor;        // 終点


    // 計算用
    private Vector3 mStartPos;          // 開始位置
    /// <summary>
    /// Read once in Start; the clamping code reads mEndAnchor's live position instead.
    /// </summary>
    private Vector3 mEndPos;            // 終了位置

    // 有効波紋 フリック
    public Vector2 EFFECTIVE_NEED_LENGTH;

    private Vector3[] CalcPos;          // 座標計算用

    public bool AUTO_SCROLL_FLG;                // 自動スクロールを使用するかどうか
    public float AUTO_SCROLL_SPEED;             // スクロールスピード
    public float AUTO_SCROLL_NEED_LENGTH;       // オートスクロールに移行する距離
    /// <summary>
    /// A released auto-scroll hands off to anchor snapping once the velocity length is at or below
    /// this. A tenth of it, 3, is the handoff for returning to bounds when overshoot is enabled.
    /// </summary>
    private float AUTO_SCROLL_CHECK_SPEED = 30.0f;   // 指定した値以下になったら自動スクロールに移行
    /// <summary>
    /// StateAutoScroll snaps and stops once TouchManager.Length to the target is at most this.
    /// </summary>
    private float STOP_SCROLL_CHECK_LENGTH = 1.0f;  // スクロール終了値

    // 現在いるAnchor
    [SerializeField]
    private int mNowAnchorNo;

    /// <summary>
    /// Set on release when AUTO_SCROLL_FLG is on. It chooses anchor snapping over the plain inertia
    /// stop and is cleared when StateAutoScroll finishes.
    /// </summary>
    private bool mAutoScrollFlg;        // 自動スクロール中かどうか

    public Vector3[] mAutoScrollAnchor;         // スクロール地点
    /// <summary>
    /// Reallocated with every anchor change. CheckClosestObj overwrites and reorders it on each
    /// call, so its order does not follow mAutoScrollAnchor.
    /// </summary>
    private Vector3[] mAutoScrollAnchorBuf;
    private Vector3 mAutoScrollPos;             // スクロール位置バッファ

    [SerializeField]
    [Header("滑る時間")]
    private float AUTO_SLIDE_TIME = 3;      // 滑る時間

    /// <summary>
    /// Per-axis distance the object may pass beyond either bound while dragging or gliding. If its
    /// magnitude is zero, the return-to-bounds handoff never happens.
    /// </summary>
    public Vector3 SCROLL_OVER_LENGTH;          // はみ出る有り


    
    /// <summary>
    /// Margin used by CheckScrollArea: SCROLL_OVER_LENGTH or zero, depending on its argument.
    /// </summary>
    private Vector3 mScrollOverLength;          // 最終計算用

    // タッチ処理
    private bool mTouchFlg;             // タッチ中かどうか
    /// <summary>
    /// Per-frame translation applied in local space. While touching, it is overwritten from the
    /// drag delta on scrolling axes, and it is multiplied by 0.9 on every StateScrollCheck run.
    /// </summary>
    private Vector3 mAccele;            // 加速度
    /// <summary>
    /// Gives a copy of the current velocity.
    /// </summary>
    public Vector3 Mag
    {
        get { return mAccele; }
    }

    // フラグ
    static bool mAllDisableFlg;
    /// <summary>
    /// Per-instance switch; like the static flag above, it only halts StateScrollCheck, so a
    /// running StateAutoScroll still completes.
    /// </summary>
    private bool mDisableFlg;       // タッチ処理を行うかどうか
    /// <summary>
    /// Set once a drag passes EFFECTIVE_NEED_LENGTH and cleared when the glide dies out or auto
    /// scroll completes. Release handling only acts while it is set.
    /// </summary>
    private bool mScrollFlg;        // スクロール中かどうか

    // タッチ可能領域
    public Vector2 mEffectAreaCenter;
    /// <summary>
    /// World-space center of the touch area, rebuilt from this component's transform, not
    /// mScrollObj's, at each new touch and in OnDrawGizmos.
    /// </summary>
    private Vector3 mEffectAreaCenterBuf;
    public Vector2 mEffectAreaSize;
    /// <summary>
    /// Its z stays 0, so the area is a flat rectangle.
    /// </summary>
    private Vector3 mEffectAreaSizeBuf;

    [LabelAttribute("タッチ有効範囲表示")]
    [SerializeField]
    private bool SHOW_TOUCH_AREA = true;
    private Color mGizmosColor = new Color(0.45f, 0.75f, 0.45f, 0.25f);
    private Color mGizmosWireColor = new Color(0.55f, 0.95f, 0.55f, 1.00f);

    /// <summary>
    /// Bits of SCROLL_TYPE naming the bounds reached. IsOutScrollArea rebuilds it on each
    /// StateScrollCheck run, and IsOverScroll reads it.
    /// </summary>
    private int mOverFlg;       // オーバースクロール

    /// <summary>
    /// World position at the latest touch-down, first set in Start; GetScrollLength and IsDidScrool
    /// measure from it.
    /// </summary>
    private Vector3 mTouchDownObjPos;

    // Use this for initialization
    public void Start()
    {
        if (mScrollObj == null)
            mScrollObj = gameObject;

        mStartPos = mScrollObj.transform.localPosition;

        if (mEndAnchor != null)
            mEndPos = mEndAnchor.transform.localPosition;

        mTouchFlg = false;
        mAutoScrollFlg = false;
        mDisableFlg = false;
        mScrollFlg = false;

        SetState(StateScrollCheck);

        // mAutoScrollAnchor must be non-null here. The buffer must match its length because
        // CheckClosestObj indexes both with the same i.
        mAutoScrollAnchorBuf = new Vector3[mAutoScrollAnchor.Length];

        mOverFlg = 0;

        mNowAnchorNo = 0;

        mTouchDownObjPos = mScrollObj.transform.position;
    }

    public void StateScrollCheck()
    {
        // A disabled instance skips everything, including velocity decay and the Inertia reset, so
        // a true Inertia stays true while disabled.
        if (mDisableFlg == true || mAllDisableFlg == true)
            return;

        // Inertia is a one-run pulse: cleared here and set only in the run that ends a glide.
        Inertia = false;

        // スクロール地点記録
        if (SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.DOWN) == true)
            mTouchDownObjPos = mScrollObj.transform.position;

        // mTouchFlg latches. It turns true only if the touch is inside the area when the move is
        // first seen, then stays true as the move continues even outside the area. It drops once
        // no move is reported.
        if (SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.MOVE) == false)
            mTouchFlg = false;
        else
        {
            if (mTouchFlg == false)
            {
                // フリックエリア設定
                mEffectAreaCenterBuf.x = transform.position.x + mEffectAreaCenter.x;
                mEffectAreaCenterBuf.y = transform.position.y + mEffectAreaCenter.y;
                mEffectAreaCenterBuf.z = transform.position.z;
                mEffectAreaSizeBuf.x = mEffectAreaSize.x;
                mEffectAreaSizeBuf.y = mEffectAreaSize.y;
                mEffectAreaSizeBuf.z = 0;

                if (SingletonCustom<TouchManager>.Instance.CheckTouchInArea(mEffectAreaCenterBuf, mEffectAreaSizeBuf))
                    mTouchFlg = true;
            }

            if (mTouchFlg == true)
            {
                if (mScrollFlg == false)
                {
                    // タッチ移動時
                    Vector2 vec = SingletonCustom<TouchManager>.Instance.MoveVec2Length();
                    // Both components of the drag length must reach their thresholds, so a zero
                    // component always passes. For example, (10,0) needs only 10 horizontally.
                    if (vec.x >= EFFECTIVE_NEED_LENGTH.x)
                        if (SingletonCustom<TouchManager>.Instance.MoveVec2Length().y >= EFFECTIVE_NEED_LENGTH.y)
                        {
                            mScrollFlg = true;
                            firstInertia = false;
                            mScrollObjPosBuf = mScrollObj.transform.localPosition;
                        }
                }
            }
        }

        // 自動スクロールチェック
        if (SingletonCustom<TouchManager>.Instance.CheckTouchUp() == true)
        {
            if (AUTO_SCROLL_FLG == true)
            {
                // With AUTO_SLIDE_TIME at zero or below, the velocity is zeroed at release, so no
                // glide follows.
                mAutoScrollFlg = true;

                if (AUTO_SLIDE_TIME <= 0)
                    mAccele *= 0;

                else
                    mSlideTime = AUTO_SLIDE_TIME;
            }
        }

        // Counts down on every run and is reset only at release. After AUTO_SLIDE_TIME seconds of
        // gliding, the velocity is cut to zero on each run while mAutoScrollFlg is set.
        mSlideTime -= Time.deltaTime;

        if (mAutoScrollFlg == true && mSlideTime <= 0)
            mAccele *= 0;

        // Only axes with a direction get the drag delta, and depth is driven by vertical finger
        // movement. The sign flips for DOWN, RIGHT and NEAR, so those move opposite to the
        // finger's delta.
        if (mTouchFlg == true)
        {
            // タッチ移動時
            if (mScrollTypeVertical == SCROLL_TYPE.UP)
                mAccele.y = SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().y;
            else if (mScrollTypeVertical == SCROLL_TYPE.DOWN)
                mAccele.y = -SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().y;

            if (mScrollTypeHorizon == SCROLL_TYPE.LEFT)
                mAccele.x = SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().x;
            else if (mScrollTypeHorizon == SCROLL_TYPE.RIGHT)
                mAccele.x = -SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().x;

            if (mScrollTypeDepth == SCROLL_TYPE.FAR)
                mAccele.z = SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().y;
            else if (mScrollTypeDepth == SCROLL_TYPE.NEAR)
                mAccele.z = -SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().y;
        }
        // After release, a velocity of 10 becomes 9, 8.1 and so on. It drops below 1 after 22
        // runs, which is when the inertia stop below fires.
        mAccele *= 0.9f;

        // Translate moves along mScrollObj's own axes before clamping with the overshoot margin.
        // For UP with start y 0, end y 100 and SCROLL_OVER_LENGTH.y 20, y is limited to -20..120.
        mScrollObj.transform.Translate(mAccele);
        mScrollObj.transform.localPosition = CheckScrollArea(true);

        // Reaching or passing a bound kills the velocity, ending a glide at the edge. A drag
        // carries on, because mAccele is refilled from the delta on the next run.
        if (IsOutScrollArea() == true)
            mAccele *= 0;

        if (mTouchFlg == false && mScrollFlg == true)
        {
            if (mAutoScrollFlg == true)
            {
                // Snapping waits until the length TouchManager.Length gives for mAccele, measured
                // from the origin, falls to AUTO_SCROLL_CHECK_SPEED.
                if (SingletonCustom<TouchManager>.Instance.Length(new Vector3(), mAccele) <= AUTO_SCROLL_CHECK_SPEED)
                {
                    mAutoScrollPos = CheckClosestObj();
                    SetState(StateAutoScroll);
                }
            }
            else
            {
                // Without auto scroll but with overshoot, once speed is at most 3 the object is
                // eased back to the nearest in-bounds position; if already in bounds, that target
                // is its current position. The inertia check below still runs in this same call.
                if (SCROLL_OVER_LENGTH.magnitude > 0)
                {
                    if (SingletonCustom<TouchManager>.Instance.Length(new Vector3(), mAccele) <= AUTO_SCROLL_CHECK_SPEED * 0.10f)
                    {
                        mAutoScrollPos = CheckScrollArea();
                        SetState(StateAutoScroll);
                    }
                }

                // スクロール終了
                if (firstInertia == false)
                {
                    if (mAccele.magnitude < 1.0f && mTouchFlg == false)
                    {
                        Debug.Log("Inertia");
                        Inertia = firstInertia = true;

                        mScrollFlg = false;

                        mAccele *= 0;
                    }
                }
            }
        }


    }

    /// <summary>
    /// Vertical scrolling pins the target's z, horizontal pins y and z, and depth pins x and y to
    /// the current values, so x stays free under vertical scrolling. Easing covers a fixed share of
    /// the gap per run: with AUTO_SCROLL_SPEED 5 and DELTA_TIME 0.02 that is 10%, so a 50-unit gap
    /// needs about 38 runs to reach 1 unit.
    /// </summary>
    public void StateAutoScroll()
    {
        // スクロールの種類を調べ
        // 移動範囲に存在しないエリアはスクロールしない
        if (mScrollTypeVertical == SCROLL_TYPE.UP || mScrollTypeVertical == SCROLL_TYPE.DOWN)
        {
            mAutoScrollPos.z = mScrollObj.transform.localPosition.z;
        }
        if (mScrollTypeHorizon == SCROLL_TYPE.LEFT || mScrollTypeHorizon == SCROLL_TYPE.RIGHT)
        {
            mAutoScrollPos.y = mScrollObj.transform.localPosition.y;
            mAutoScrollPos.z = mScrollObj.transform.localPosition.z;
        }
        if (mScrollTypeDepth == SCROLL_TYPE.FAR || mScrollTypeDepth == SCROLL_TYPE.NEAR)
        {
            mAutoScrollPos.x = mScrollObj.transform.localPosition.x;
            mAutoScrollPos.y = mScrollObj.transform.localPosition.y;
        }

        // 近づいたら減速させる
        mScrollObj.transform.localPosition += (mAutoScrollPos - mScrollObj.transform.localPosition) * AUTO_SCROLL_SPEED * DELTA_TIME;

        // 終了させる
        if (SingletonCustom<TouchManager>.Instance.Length(mScrollObj.transform.localPosition,mAutoScrollPos) <= STOP_SCROLL_CHECK_LENGTH)
        {
            // Snapping exactly onto the target avoids a leftover sub-unit gap. All scroll state is
            // then cleared on the way back to StateScrollCheck.
            mScrollObj.transform.localPosition = mAutoScrollPos;
            mAutoScrollFlg = false;

            Debug.Log("AutoScrollStop");
            SetState(StateScrollCheck);
            mScrollFlg = false;

            mAccele *= 0;
        }
    }

    // はみ出ているか
    private bool IsOutScrollArea()
    {
        // Comparisons are inclusive, so resting exactly on the start position or the end anchor
        // counts as out. Each axis sets at most one bit: at the end anchor, the opposite of the
        // axis direction; at the start, the direction itself.
        mOverFlg = 0;

        SingletonCustom<TouchManager>.Instance.mCalcVector3 = mScrollObj.transform.localPosition;
        // mEndAnchor must be assigned for any axis with a direction. The end check runs first, so
        // when both bounds coincide only the end-side bit is set.
        if (mScrollTypeVertical == SCROLL_TYPE.UP)
        {
            if (mScrollObj.transform.localPosition.y >= mEndAnchor.transform.localPosition.y)
                mOverFlg |= (int)ScrollManager.SCROLL_TYPE.DOWN;
            else if (mScrollObj.transform.localPosition.y <= mStartPos.y)
                mOverFlg |= (int)ScrollManager.SCROLL_TYPE.UP;
        }
        else if (mScrollTypeVertical == SCROLL_TYPE.DOWN)
        {
            if (mScrollObj.transform.localPosition.y <= mEndAnchor.transform.localPosition.y)
                mOverFlg |= (int)ScrollManager.SCROLL_TYPE.UP;
            else if (mScrollObj.transform.localPosition.y >= mStartPos.y)
                mOverFlg |= (int)ScrollManager.SCROLL_TYPE.DOWN;
        }

        if (mScrollTypeHorizon == SCROLL_TYPE.LEFT)
        {
            if (mScrollObj.transform.localPosition.x <= mEndAnchor.transform.localPosition.x)
                mOverFlg |= (int)ScrollManager.SCROLL_TYPE.RIGHT;
            else if (mScrollObj.transform.localPosition.x >= mStartPos.x)
                mOverFlg |= (int)ScrollManager.SCROLL_TYPE.LEFT;
        }
        else if (mScrollTypeHorizon == SCROLL_TYPE.RIGHT)
        {
            if (mScrollObj.transform.localPosition.x >= mEndAnchor.transform.localPosition.x)
                mOverFlg |= (int)ScrollManager.SCROLL_TYPE.LEFT;
            else if (mScrollObj.transform.localPosition.x <= mStartPos.x)
                mOverFlg |= (int)ScrollManager.SCROLL_TYPE.RIGHT;
        }


        if (mScrollTypeDepth == SCROLL_TYPE.FAR)
        {
            if (mScrollObj.transform.localPosition.z >= mEndAnchor.transform.localPosition.z)
                mOverFlg |= (int)ScrollManager.SCROLL_TYPE.NEAR;
            else if (mScrollObj.transform.localPosition.z <= mStartPos.z)
                mOverFlg |= (int)ScrollManager.SCROLL_TYPE.FAR;
        }
        else if (mScrollTypeDepth == SCROLL_TYPE.NEAR)
        {
            if (mScrollObj.transform.localPosition.z <= mEndAnchor.transform.localPosition.z)
                mOverFlg |= (int)ScrollManager.SCROLL_TYPE.FAR;
            else if (mScrollObj.transform.localPosition.z >= mStartPos.z)
                mOverFlg |= (int)ScrollManager.SCROLL_TYPE.NEAR;
        }

        if(mOverFlg == 0)
            return false;
        else
            return true;
    }

    // スクロールエリア調整
    private Vector3 CheckScrollArea(bool _overFlg = false)
    {
        // Returns the current local position with each scrolling axis clamped between the start
        // position and the end anchor, widened by the margin. Strict comparisons leave a position
        // exactly on a bound as it is, and non-scrolling axes pass through.
        if (_overFlg == true)
            mScrollOverLength = SCROLL_OVER_LENGTH;
        else
        {
            mScrollOverLength.x = 0;
            mScrollOverLength.y = 0;
            mScrollOverLength.z = 0;
        }

        // mCalcVector3 is scratch shared with other methods; the returned value is a copy, since
        // Vector3 is a struct.
        SingletonCustom<TouchManager>.Instance.mCalcVector3 = mScrollObj.transform.localPosition;
        if (mScrollTypeVertical == SCROLL_TYPE.UP)
        {
            if (mScrollObj.transform.localPosition.y > mEndAnchor.transform.localPosition.y + mScrollOverLength.y)
                SingletonCustom<TouchManager>.Instance.mCalcVector3.y = mEndAnchor.transform.localPosition.y + mScrollOverLength.y;

            else if (mScrollObj.transform.localPosition.y < mStartPos.y - mScrollOverLength.y)
                SingletonCustom<TouchManager>.Instance.mCalcVector3.y = mStartPos.y - mScrollOverLength.y;
        }
        else if (mScrollTypeVertical == SCROLL_TYPE.DOWN)
        {
            // For DOWN the end anchor lies below the start, so the range is end minus margin to
            // start plus margin; start 0, end -100 and margin 20 give -120..20.
            if (mScrollObj.transform.localPosition.y < mEndAnchor.transform.localPosition.y - mScrollOverLength.y)
                SingletonCustom<TouchManager>.Instance.mCalcVector3.y = mEndAnchor.transform.localPosition.y - mScrollOverLength.y;
            else if (mScrollObj.transform.localPosition.y > mStartPos.y + mScrollOverLength.y)
                SingletonCustom<TouchManager>.Instance.mCalcVector3.y = mStartPos.y + mScrollOverLength.y;
        }

        if (mScrollTypeHorizon == SCROLL_TYPE.LEFT)
        {
            if (mScrollObj.transform.localPosition.x < mEndAnchor.transform.localPosition.x - mScrollOverLength.x)
                SingletonCustom<TouchManager>.Instance.mCalcVector3.x = mEndAnchor.transform.localPosition.x - mScrollOverLength.x;
            else if (mScrollObj.transform.localPosition.x > mStartPos.x + mScrollOverLength.x)
                SingletonCustom<TouchManager>.Instance.mCalcVector3.x = mStartPos.x + mScrollOverLength.x;
        }
        else if (mScrollTypeHorizon == SCROLL_TYPE.RIGHT)
        {
            if (mScrollObj.transform.localPosition.x > mEndAnchor.transform.localPosition.x + mScrollOverLength.x)
                SingletonCustom<TouchManager>.Instance.mCalcVector3.x = mEndAnchor.transform.localPosition.x + mScrollOverLength.x;
            else if (mScrollObj.transform.localPosition.x < mStartPos.x - mScrollOverLength.x)
                SingletonCustom<TouchManager>.Instance.mCalcVector3.x = mStartPos.x - mScrollOverLength.x;
        }


        if (mScrollTypeDepth == SCROLL_TYPE.FAR)
        {
            if (mScrollObj.transform.localPosition.z > mEndAnchor.transform.localPosition.z + mScrollOverLength.z)
                SingletonCustom<TouchManager>.Instance.mCalcVector3.z = mEndAnchor.transform.localPosition.z + mScrollOverLength.z;
            else if (mScrollObj.transform.localPosition.z < mStartPos.z - mScrollOverLength.z)
                SingletonCustom<TouchManager>.Instance.mCalcVector3.z = mStartPos.z - mScrollOverLength.z;
        }
        else if (mScrollTypeDepth == SCROLL_TYPE.NEAR)
        {
            if (mScrollObj.transform.localPosition.z < mEndAnchor.transform.localPosition.z - mScrollOverLength.z)
                SingletonCustom<TouchManager>.Instance.mCalcVector3.z = mEndAnchor.transform.localPosition.z - mScrollOverLength.z;
            else if (mScrollObj.transform.localPosition.z > mStartPos.z + mScrollOverLength.z)
                SingletonCustom<TouchManager>.Instance.mCalcVector3.z = mStartPos.z + mScrollOverLength.z;
        }

        return SingletonCustom<TouchManager>.Instance.mCalcVector3;
    }

    /// <summary>
    /// Positions are captured now; later movement of the transforms is not followed.
    /// </summary>
    public void SetAutoScrollAnchor(Transform[] _checkObj)
    {
        mAutoScrollAnchor = new Vector3[_checkObj.Length];
        mAutoScrollAnchorBuf = new Vector3[mAutoScrollAnchor.Length];

        for (int i = 0; i < mAutoScrollAnchor.Length; i++)
            mAutoScrollAnchor[i] = _checkObj[i].transform.localPosition;
    }

    public void SetAutoScrollAnchor(Vector3[] _checkPos)
    {
        mAutoScrollAnchor = new Vector3[_checkPos.Length];
        mAutoScrollAnchorBuf = new Vector3[mAutoScrollAnchor.Length];

        for (int i = 0; i < mAutoScrollAnchor.Length; i++)
            mAutoScrollAnchor[i] = _checkPos[i];
    }

    /// <summary>
    /// Copies only the first _num positions, so _checkPos must hold at least that many.
    /// </summary>
    public void SetAutoScrollAnchor(Vector3[] _checkPos, int _num)
    {
        mAutoScrollAnchor = new Vector3[_num];
        mAutoScrollAnchorBuf = new Vector3[_num];

        for (int i = 0; i < mAutoScrollAnchor.Length; i++)
            mAutoScrollAnchor[i] = _checkPos[i];
    }

    /// <summary>
    /// Returns the internal array itself, so changes made by the caller alter the anchors.
    /// </summary>
    public Vector3[] GetAutoScrollAnchor()
    {
        return mAutoScrollAnchor;
    }
    public Vector3 GetAutoScrollAnchor(int _no)
    {
        return mAutoScrollAnchor[_no];
    }

    /// <summary>
    /// The first pass finds the raw anchor nearest the object, with ties going to the later index.
    /// It also fills the buffer with anchors whose non-scrolling axes are replaced by the current
    /// position.
    /// </summary>
    public Vector3 CheckClosestObj()
    {
        int no = 0;
        for (int i = 0; i < mAutoScrollAnchor.Length; i++)
        {
            if (SingletonCustom<TouchManager>.Instance.Length(mAutoScrollAnchor[no], mScrollObj.transform.localPosition) >= SingletonCustom<TouchManager>.Instance.Length(mAutoScrollAnchor[i], mScrollObj.transform.localPosition))
                no = i;

            mAutoScrollAnchorBuf[i] = mAutoScrollAnchor[i];
            if (mScrollTypeVertical == SCROLL_TYPE.NONE)
                mAutoScrollAnchorBuf[i].y = mScrollObj.transform.localPosition.y;
            if (mScrollTypeHorizon == SCROLL_TYPE.NONE)
                mAutoScrollAnchorBuf[i].x = mScrollObj.transform.localPosition.x;
            if (mScrollTypeDepth == SCROLL_TYPE.NONE)
                mAutoScrollAnchorBuf[i].z = mScrollObj.transform.localPosition.z;

        }


        // The directional pick needs two things. The object must have moved since the drag began
        // at least the TouchManager length of MoveDir(0). The drag on a scrolling axis must also
        // reach AUTO_SCROLL_NEED_LENGTH, and since && binds tighter than ||, each axis is tested
        // with its own condition.
        if (SingletonCustom<TouchManager>.Instance.Length(mScrollObjPosBuf, mScrollObj.transform.localPosition) >= SingletonCustom<TouchManager>.Instance.Length(SingletonCustom<TouchManager>.Instance.MoveDir(0)))
        {
            if (mScrollTypeHorizon != SCROLL_TYPE.NONE && SingletonCustom<TouchManager>.Instance.MoveVec2Length().x >= AUTO_SCROLL_NEED_LENGTH
                || mScrollTypeVertical != SCROLL_TYPE.NONE && SingletonCustom<TouchManager>.Instance.MoveVec2Length().y >= AUTO_SCROLL_NEED_LENGTH)
            {
                // 配列ソート
                for (int i = 0; i < mAutoScrollAnchorBuf.Length; i++)
                {
                    // Bubble sort that puts farther entries first, since a pair swaps when the
                    // earlier one is closer; distances 5, 20, 10 become 20, 10, 5. The index no
                    // keeps its numeric value through the sort.
                    for (int j = 0; j < mAutoScrollAnchorBuf.Length - 1; j++)
                    {
                        // 小さかったら入れ替える
                        if (SingletonCustom<TouchManager>.Instance.Length(mAutoScrollAnchorBuf[j], mScrollObj.transform.localPosition) < SingletonCustom<TouchManager>.Instance.Length(mAutoScrollAnchorBuf[j + 1], mScrollObj.transform.localPosition))
                        {
                            SingletonCustom<TouchManager>.Instance.mCalcVector3 = mAutoScrollAnchorBuf[j];
                            mAutoScrollAnchorBuf[j] = mAutoScrollAnchorBuf[j + 1];
                            mAutoScrollAnchorBuf[j + 1] = SingletonCustom<TouchManager>.Instance.mCalcVector3;
                        }
                    }
                }


                // 初期値を最終変位ベクトルと逆の終端に設定
                SingletonCustom<TouchManager>.Instance.mCalcVector3 = -SingletonCustom<TouchManager>.Instance.MoveDir(0);
                // Finds the buffer entry whose DirVec3 result lies closest, by
                // TouchManager.Length, to the negated MoveDir(0); ties go to the later index.
                for (int i = 0; i < mAutoScrollAnchorBuf.Length; i++)
                {
                    if (SingletonCustom<TouchManager>.Instance.Length(
                        SingletonCustom<TouchManager>.Instance.mCalcVector3,
                        SingletonCustom<TouchManager>.Instance.DirVec3(mAutoScrollAnchorBuf[i], mScrollObj.transform.localPosition))
                        <=
                        SingletonCustom<TouchManager>.Instance.Length(
                        SingletonCustom<TouchManager>.Instance.mCalcVector3,
                        SingletonCustom<TouchManager>.Instance.DirVec3(mAutoScrollAnchorBuf[no], mScrollObj.transform.localPosition)))
                    {
                        no = i;
                    }
                }
            }
        }

        // Maps the chosen entry back to its anchor index using Unity's approximate Vector3 ==, so
        // the overwritten axes must agree too. With no match mNowAnchorNo keeps its old value;
        // with several, the last one wins.
        for (int i = 0; i < mAutoScrollAnchor.Length; i++)
        {
            if (mAutoScrollAnchor[i] == mAutoScrollAnchorBuf[no])
            {
                mNowAnchorNo = i;
                Debug.Log("Progress : mNowAnchorNo = " + mNowAnchorNo);
            }
        }

        // With an empty anchor array this read throws, as no stays 0.
        return mAutoScrollAnchorBuf[no];
    }

    /// <summary>
    /// Starts an eased move to any position without clamping to the scroll area; mAutoScrollFlg is
    /// not set.
    /// </summary>
    public void ForcingMove(Vector3 _pos)
    {
        mAutoScrollPos = _pos;
        SetState(StateAutoScroll);
    }

    public void ForcingMove(int _anchorNo)
    {
        mAutoScrollPos = mAutoScrollAnchor[_anchorNo];
        mNowAnchorNo = _anchorNo;
        SetState(StateAutoScroll);
    }

    /// <summary>
    /// Jumps straight to the anchor with no state change, clamping or velocity reset.
    /// </summary>
    public void DirectMove(int _anchorNo)
    {
        mAutoScrollPos = mAutoScrollAnchor[_anchorNo];
        mNowAnchorNo = _anchorNo;
        mScrollObj.transform.localPosition = mAutoScrollPos;
    }

    public void SetDisableFlg(bool _flg)
    {
        mDisableFlg = _flg;
    }

    /// <summary>
    /// Static, so it halts touch scrolling on every ScrollManager at once.
    /// </summary>
    static public void SetAllDisableFlg(bool _flg)
    {
        mAllDisableFlg = _flg;
    }

    public bool GetDisableFlg()
    {
        return mDisableFlg;
    }

    static public bool GetAllDisableFlg()
    {
        return mAllDisableFlg;
    }


    public bool GetScrollFlg()
    {
        return mScrollFlg;
    }

    // スクロールオーバーしているかどうか
    public bool IsOverScroll(SCROLL_TYPE _flg)
    {
        // Takes one direction or an OR of several, and NONE always gives false. It reflects the
        // bounds as of the latest StateScrollCheck run.
        if ((mOverFlg & (int)_flg) == 0)
            return false;

        return true;
    }

    // スクロールオーバー判定取得
    public int GetOverScrollFlg()
    {
        return mOverFlg;
    }

    // 現在地Anchor番号取得
    public int GetNowAnchorNo()
    {
        return mNowAnchorNo;
    }

    /// <summary>
    /// Draws the touch area StateScrollCheck tests, as filled and wire boxes with zero depth. It
    /// writes the same buffer fields, which StateScrollCheck rebuilds before use.
    /// </summary>
    new private void OnDrawGizmos()
    {
        if (SHOW_TOUCH_AREA == true)
        {
            // フリックエリア設定
            mEffectAreaCenterBuf.x = transform.position.x + mEffectAreaCenter.x;
            mEffectAreaCenterBuf.y = transform.position.y + mEffectAreaCenter.y;
            mEffectAreaCenterBuf.z = transform.position.z;
            mEffectAreaSizeBuf.x = mEffectAreaSize.x;
            mEffectAreaSizeBuf.y = mEffectAreaSize.y;
            mEffectAreaSizeBuf.z = 0;

            Gizmos.color = mGizmosColor;
            Gizmos.DrawCube(mEffectAreaCenterBuf, mEffectAreaSizeBuf);

            Gizmos.color = mGizmosWireColor;
            Gizmos.DrawWireCube(mEffectAreaCenterBuf, mEffectAreaSizeBuf);
        }
    }

    /// <summary>
    /// Measured in world space, unlike the local positions used elsewhere.
    /// </summary>
    public float GetScrollLength()
    {
        return SingletonCustom<TouchManager>.Instance.Length(mTouchDownObjPos, mScrollObj.transform.position);
    }

    public bool IsDidScrool()
    {
        Debug.Log("スクロール距離 = " + SingletonCustom<TouchManager>.Instance.Length(mTouchDownObjPos, mScrollObj.transform.position));
        // A move of 30 world units or more since touch-down counts as a scroll.
        return SingletonCustom<TouchManager>.Instance.Length(mTouchDownObjPos, mScrollObj.transform.position) >= 30;
    }

    // 滑っているかどうか
    bool firstInertia = false;
    /// <summary>
    /// Public so other code can poll the end of a glide; firstInertia above keeps it to one pulse
    /// per scroll.
    /// </summary>
    public bool Inertia;
    /// <summary>
    /// Seconds left before a release glide is cut off. It starts at zero, and only a release with a
    /// positive AUTO_SLIDE_TIME refills it.
    /// </summary>
    float mSlideTime;
}

/*
 * Builds a challenge stage from saved stage text. SetStageData parses the text into static stage
 * data and tints the background. CreateEditStage then places each stored piece on the grid under
 * the stage object, enlarges the weight colliders, gives the stage rigidbody to the box manager
 * and releases the ball. CreateShareStage builds a second copy of the same pieces under its own
 * anchor once; later calls only re-show that anchor. ShowShareEditStage switches visibility
 * between the two copies. SetStageData must run first, because both builders read the data it
 * stores.
 */
using UnityEngine;

/*
	ChallengeStage edit ステージに存在する全てのStageEdit_Obj管理クラス
*/
public class Challenge_EditStageManager : SingletonCustom<Challenge_EditStageManager>
{

    [SerializeField]
    private Challenge_BoxManager m_BoxManager;

    private Challenge_Ball mBall;
    [SerializeField]
    [Header("グリッドサイズ")]
    private Vector2 GRID_SIZE;
    [SerializeField]
    [Header("ステージ生成位置アンカー")]
    private GameObject mCreatePos;
    [SerializeField]
    [Header("ステージ生成アンカー")]
    private GameObject mCreateAnchor;

    [Header("背景")]
    [SerializeField]
    private tk2dSpriteController mBackGroud;

    [Header("生成オブジェクトリスト")]
    [SerializeField]
    private StageEdit_ObjList mStageObjPref;

    [Header("ステージ")]
    [SerializeField]
    private EditObj_Stage mStage;

    [Header("重り")]
    [SerializeField]
    private BoxCollider2D[] mWeightCollider;

    private StageEdit_Obj mStageObjTemp;

    /// <summary>
    /// Static, so every instance shares the last parsed stage.
    /// </summary>
    private static StageEditDataManager.EditStageData mEditStageData;

    private float STAGE_SCALING = 1f;
    private float STAGE_WEIGHT_ADJUSTMENT = 1f;

    [SerializeField]
    [Header("投稿用ステージ生成アンカー")]
    private GameObject mShareStageCreateAnchor;
    /// <summary>
    /// Set after the first share build, so later CreateShareStage calls reactivate the anchor
    /// instead of instantiating the pieces again.
    /// </summary>
    private bool mShareStageCreateFlg = false;

    /// <summary>
    /// Counts placed pieces whose number is not 5, 7, 11, 16 or 17. It is only ever incremented,
    /// inside ObjCreate.
    /// </summary>
    private int mWeightCalcCnt = 0;

    /// <summary>
    /// ステージデータを受け取る
    /// </summary>
    /// <param name="_stageData"></param>
    public void SetStageData(string _stageData)
    {
        // Empty text leaves the previously stored data and background colour unchanged.
        if (_stageData != string.Empty)
        {
            mEditStageData = StageEditDataManager.ConvertEditStageData(_stageData);
            mBackGroud.ColorA = 1f;
            // backColor indexes BACK_COLOR directly, so it must lie within that array.
            mBackGroud.SpriteColor = StageEditDataManager.BACK_COLOR[mEditStageData.backColor];
        }
    }

    /// <summary>背景非表示を行う</summary>
    public void InvisibleBackGround()
    {
        mBackGroud.gameObject.SetActive(false);
    }

    /// <summary>
    /// 受け取ったステージデータから編集用貯金箱を生成する
    /// </summary>
    public void CreateEditStage()
    {

        if (mEditStageData.objData != null)
        {
            for (int i = 0; i < mEditStageData.objData.Length; i++)
            {
                ObjCreate(mEditStageData.objData[i].h, mEditStageData.objData[i].v, mEditStageData.objData[i].objNo, mEditStageData.objData[i].scaling, mEditStageData.objData[i].rot, mEditStageData.backColor, mEditStageData.stageVersion);
            }

            //重りBoxColliderサイズ調整
            //重量ブロックの数だけBoxColliderサイズを大きくする
            for (int i = 0; i < mWeightCollider.Length; i++)
            {
                // Each size grows by itself times (grid cells − counted pieces) × 0.5. For
                // example, with 48 cells and 40 counted pieces the factor is 4, so a 1×1 collider
                // becomes 5×5. Fewer counted pieces give larger colliders.
                mWeightCollider[i].size += mWeightCollider[i].size * ((StageEdit_Stage.GRID_HORIZONTAL_NUM * StageEdit_Stage.GRID_VERTICAL_NUM) - mWeightCalcCnt) * 0.5f;
            }
        }
        
        // STAGE_SCALING is always 1 here, so this resets the build anchor to unit scale.
        mCreatePos.transform.SetLocalScaleX(STAGE_SCALING);
        mCreatePos.transform.SetLocalScaleY(STAGE_SCALING);
        // Runs after all pieces are parented to mStage, so the box manager gets the rigidbody of
        // the finished stage.
        m_BoxManager.SetStage(mStage.rigidbody2D);
        StartBall();
    }

    /// <summary>
    /// オブジェクト生成
    /// </summary>
    /// <param name="_h">横軸マス数</param>
    /// <param name="_v">縦軸マス数</param>
    /// <param name="_no">オブジェクト番目</param>
    /// <param name="_scaling">拡大率</param>
    /// <param name="_rot">回転数</param>
    /// <param name="_colorNo">色番目</param>
    /// <param name="_stageVersion">ステージバージョン</param>
    public void ObjCreate(int _h, int _v, int _no, int _scaling, int _rot, int _colorNo, int _stageVersion)
    {
        // Piece numbers 20 and above are skipped without any effect.
        if (_no < 20)
        {
            mStageObjTemp = Instantiate(mStageObjPref.GetStageObjList()[_no], GetGridPos(_h, _v), Quaternion.identity) as StageEdit_Obj;
            mStageObjTemp.Init(_no, _colorNo, _stageVersion);
            mStageObjTemp.transform.parent = mStage.transform;
            mStageObjTemp.ShowOverlapFrame(false);
            // Rotation and enlargement are applied one step per count; for example, a rot of 3
            // means three single rotations.
            for (int i = 0; i < _rot; i++)
            {
                mStageObjTemp.ObjRotation(1, false, null, false);
            }
            for (int i = 0; i < _scaling; i++)
            {
                mStageObjTemp.ObjExpand(false, true);
            }
            // Piece 0 carries the ball, taken from its first child object and moved to z −50. If
            // several pieces are 0, the last one placed wins.
            if (_no == 0)
            {
                mBall = mStageObjTemp.GetObj()[0].GetComponent<Challenge_Ball>();
                mBall.transform.SetLocalPositionZ(-50);
            }

            // Pieces 5, 7, 11, 16 and 17 are left out of the weight count.
            switch (_no)
            {
                case 5:
                    break;
                case 7:
                    break;
                case 11:
                    break;
                case 16:
                    break;
                case 17:
                    break;
                default:
                    //重量ブロック計算
                    mWeightCalcCnt++;
                    break;

            }
            mStageObjTemp.ObjActive();
        }
    }


    /// <summary>
    /// グリッド座標取得
    /// </summary>
    private Vector3 GetGridPos(int _h, int _v)
    {
        // Uses the shared CalcManager vector as scratch space; Vector3 is a struct, so the caller
        // gets a copy. The grid size comes from StageEdit_Stage, not this class's GRID_SIZE field.
        // For example, h=2, v=3 gives anchor x + 2·width and y − 3·height, so rows run downward.
        CalcManager.mCalcVector3 = mCreatePos.transform.position;
        CalcManager.mCalcVector3.x += StageEdit_Stage.GRID_SIZE.x * _h;
        CalcManager.mCalcVector3.y -= StageEdit_Stage.GRID_SIZE.y * _v;
        return CalcManager.mCalcVector3;
    }


    /// <summary>ボールの有効化を行う</summary>
    public void StartBall()
    {
        // With no piece 0 in the data, the ball is never set and nothing happens.
        if (mBall != null)
        {
            // Moves the ball out of the stage hierarchy and then hands it to physics by clearing
            // isKinematic.
            mBall.transform.parent = transform;
            mBall.gameObject.SetActive(true);
            mBall.rigidbody2D.isKinematic = false;
        }
    }

    /// <summary>ボールを取得する</summary>
    public Challenge_Ball GetBall()
    {
        return mBall;
    }

    /// <summary>ステージを投稿用ステージに置き換える</summary>
    public void CreateShareStage()
    {
        mCreateAnchor.gameObject.SetActive(false);
        mBall.gameObject.SetActive(false);

        if (!mShareStageCreateFlg)
        {
            if (mEditStageData.objData != null)
            {
                for (int i = 0; i < mEditStageData.objData.Length; i++)
                {
                    ObjCreateShareStage(
                        mEditStageData.objData[i].h,
                        mEditStageData.objData[i].v,
                        mEditStageData.objData[i].objNo,
                        mEditStageData.objData[i].scaling,
                        mEditStageData.objData[i].rot,
                        mEditStageData.backColor,
                        mEditStageData.stageVersion
                    );
                }
            }
            mCreatePos.transform.SetLocalScaleX(STAGE_SCALING);
            mCreatePos.transform.SetLocalScaleY(STAGE_SCALING);
            mShareStageCreateFlg = true;
        }
        else
        {
            mShareStageCreateAnchor.SetActive(true);
        }
    }

    /// <summary>投稿用ステージのオブジェクト生成</summary>
    public void ObjCreateShareStage(int _h, int _v, int _no, int _scaling, int _rot, int _colorNo, int _stageVersion)
    {
        if (_no < 20)
        {
            // Uses the edit object list. It neither picks up a ball nor changes the weight count.
            mStageObjTemp = Instantiate(mStageObjPref.GetEditStageObjList()[_no], GetGridPos(_h, _v), Quaternion.identity) as StageEdit_Obj;
            mStageObjTemp.Init(_no, _colorNo, _stageVersion);
            mStageObjTemp.transform.parent = mShareStageCreateAnchor.transform;
            mStageObjTemp.ShowOverlapFrame(false);
            for (int i = 0; i < _rot; i++)
            {
                mStageObjTemp.ObjRotation(1, false, null, false);
            }
            for (int i = 0; i < _scaling; i++)
            {
                mStageObjTemp.ObjExpand(false, true);
            }
            mStageObjTemp.ObjActive();
        }
    }

    /// <summary>投稿用ステージの表示を切り替える</summary>
    public void ShowShareEditStage(bool _flg)
    {
        // True shows the share copy and hides the playable stage and ball; false does the reverse.
        mShareStageCreateAnchor.SetActive(_flg);
        mCreateAnchor.gameObject.SetActive(!_flg);
        mBall.gameObject.SetActive(!_flg);
    }

}

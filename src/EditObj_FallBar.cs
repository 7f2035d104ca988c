/*
 * Turns a static bar into a falling physics body once the ball has rested on it for longer than
 * waitTime. The bar is destroyed after it leaves the bottom of the camera view.
 */
using UnityEngine;

/// <summary>
/// エディット用オブジェクト[落ちる棒]
/// 障害物ギミック
/// </summary>
public class EditObj_FallBar : OnceEventObject
{

    // Use this for initialization
    void Start () {
        if (target == null)
        {
            // Falls back to this transform when no target is assigned.
            target = transform;
        }
    }
	
	// Update is called once per frame
	void Update () {
        //画面外に出たら削除
        if (transform.position.y < -SingletonCustom<GlobalCameraManager>.Instance.GetHeight() * 0.5f)
        {
            GameObject.Destroy(gameObject);
        }
    }

    void OnTriggerStay2D(Collider2D _col)
    {
        //未接触で処理を抜ける
        if (_col.gameObject.tag != Challenge_Data.TAG_BALL)
        {
            return;
        }
        // After the fall has happened, contact no longer counts time.
        if (Occured)
        {
            return;
        }
        // countTime is never reset, so time spent in separate contacts adds up toward waitTime.
        countTime += Time.deltaTime;
        if (countTime > waitTime)
        {
            Falling();
        }
    }

    /// <summary>
    /// 落下処理
    /// </summary>
    void Falling()
    {
        //コライダーのサイズ変更(Box 2x5)
        CalcManager.mCalcVector2 = mCollider.size;
        // Narrows the collider by 2 units before it becomes a physics body.
        CalcManager.mCalcVector2.x -= 2.0f;
        mCollider.size = CalcManager.mCalcVector2;
        //レイヤー変更(物理演算)
        gameObject.layer = 22;
        //Physicsコンポーネント追加
        gameObject.AddComponent<Rigidbody2D>();
        //落下の速度調整
        rigidbody2D.mass = 1.0f / 100.0f;
        // Very low mass combined with a gravity scale of 98 makes the bar drop quickly.
        rigidbody2D.angularDrag = 0.05f;
        rigidbody2D.gravityScale = 10.0f * 9.8f;
        //処理終了保存
        Occur();
    }

    [SerializeField]
    Transform target;
    [SerializeField]
    float     waitTime;
    [SerializeField]
    bool      m_colliderEnable;

    [Header("コライダー"), SerializeField]
    BoxCollider2D mCollider;

    float countTime;
}

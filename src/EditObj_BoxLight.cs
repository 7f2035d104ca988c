/*
 * Bounces a box off whatever it touches when the contact lands near the middle of the contact's
 * otherCollider. FixedUpdate records the position at the start of each physics step and removes
 * the object once it drops below the camera's lower edge. OnCollisionStay2D then uses that stored
 * position to pull the box back and reverse its velocity.
 */
using UnityEngine;

/// <summary>
/// エディット用オブジェクト[光るボックス]
/// 仕掛けギミック
/// </summary>
public class EditObj_BoxLight : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        // Seeded here so that a contact arriving before the first FixedUpdate has a position to
        // return to.
        prevPos = transform.localPosition;
	}
	
	void FixedUpdate ()
    {
        // Recorded before this step's collision callbacks run, so it holds the position from the
        // end of the previous step.
        prevPos = transform.localPosition;
	    //画面外に出たら削除
        if (transform.position.y < -SingletonCustom<GlobalCameraManager>.Instance.GetHeight() * 0.5f)
        {
            GameObject.Destroy(gameObject);
        }
	}
    void OnCollisionStay2D(Collision2D _col)
    {
        for (int i = 0; i < _col.contacts.Length; ++i)
        {
            // Ball contacts end the check at once, so a ball never triggers the bounce.
            if(_col.collider.tag == Challenge_Data.TAG_BALL)
            {
                break;
            }
            ContactPoint2D contact = _col.contacts[i];
            Collider2D coll = contact.otherCollider;
            minBounds = coll.bounds.min;
            maxBounds = coll.bounds.max;
            point = contact.point;
            // A quarter of the width and height on each side leaves only the middle half as a hit
            // zone. With bounds x 0 to 4, the tolerance is 1 and point.x must lie strictly between
            // 1 and 3.
            tolerance.x = (maxBounds.x - minBounds.x) / 4.0f;
            tolerance.y = (maxBounds.y - minBounds.y) / 4.0f;
            x = CheckBetween(point.x, minBounds.x, maxBounds.x, tolerance.x);
            y = CheckBetween(point.y, minBounds.y, maxBounds.y, tolerance.y);
            if (x && y)
            {
                // Moves 80% of the way back toward the previous position, then reverses the
                // velocity with a 1% gain.
                transform.localPosition = Vector3.Lerp(transform.localPosition, prevPos, 0.8f);
                rigidbody2D.velocity *= -1.01f;
                break;
            }
        }
    }


    bool CheckBetween(float target, float min, float max, float tolerance)
    {
        // Both limits are strict, so a point exactly on the inner edge does not count.
        return min + tolerance < target && max - tolerance > target;
    }
    Vector3 prevPos;
    Vector3 minBounds;
    Vector3 maxBounds;
    Vector2 point;
    Vector2 tolerance;
    bool x;
    bool y;
}

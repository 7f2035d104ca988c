/*
 * Holds a piston bar at its starting rotation. It also records its start position and its
 * collider's original width and centre.
 */
using UnityEngine;

/// <summary>
/// エディット配置オブジェクト[ピストンブロック]
/// </summary>
public class EditObj_PistonBlockBar : MonoBehaviour {

    private Vector3 startPosition;
    private Quaternion startRotation;
    const float Tolerance = 5;

    [SerializeField, Header("コライダー")]
    BoxCollider2D mCollider;
    float mColliderLengthDef;
    float mColliderCenterDef;

    Vector2 mTemp;

	// Use this for initialization
	void Start () {
        startPosition = transform.localPosition;
        startRotation = transform.localRotation;
        mColliderLengthDef = mCollider.size.x;
        mColliderCenterDef = mCollider.center.x;
    }
	
	// Update is called once per frame
	void Update () {
        // Resets the rotation every frame, so physics or a parent cannot tilt the bar.
        transform.localRotation = startRotation;
    }
}

/*
 * Moves this object each frame to m_Target's position plus m_Offset scaled by m_OffsetMultiper,
 * keeping its own z; with no target it stays put.
 */
using UnityEngine;

public class TraceObject : MonoBehaviour {

    [SerializeField]
    private Transform m_Target;
    [SerializeField]
    private Vector2 m_Offset;
    private float m_OffsetMultiper = 1.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if( m_Target == null )
        {
            return;
        }

        Vector3 pos = m_Target.position;
        // With an offset of (0, 40) and a multiplier of 0.5, the object sits 20 units above the
        // target.
        pos += new Vector3( m_Offset.x, m_Offset.y, 0.0f ) * m_OffsetMultiper;
        pos.z = transform.position.z;
        transform.position = pos;
	}

    public void SetOffsetMultiper(float _multiper)
    {
        m_OffsetMultiper = _multiper;
    }
}

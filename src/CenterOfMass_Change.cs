using UnityEngine;

public class CenterOfMass_Change : MonoBehaviour
{
	public Transform mCenterObj;

	void Awake()
	{
		this.rigidbody.centerOfMass = this.transform.InverseTransformPoint(mCenterObj.position);
	}
}

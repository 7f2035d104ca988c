using UnityEngine;

public class CenterOfMass_Change : MonoBehaviour
{
	public Transform mCenterObj;

	void Awake()
	{
		this.rigidbody.centerOfMass = this.transform.position - mCenterObj.position;
	}
}

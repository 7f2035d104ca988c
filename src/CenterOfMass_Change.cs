/*
 * Sets the rigidbody's centre of mass once on Awake to mCenterObj's position, converted into local
 * space.
 */
using UnityEngine;

public class CenterOfMass_Change : MonoBehaviour
{
	public Transform mCenterObj;

	void Awake()
	{
		rigidbody.centerOfMass = transform.InverseTransformPoint(mCenterObj.position);
	}
}

/*
 * Marker component for the object buttons; its Start and Update do nothing.
 */
using UnityEngine;

public class StageEdit_ObjButton : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}

using UnityEngine;

public class IponeX_ButtonFix : MonoBehaviour {

	[Header("")]

	[SerializeField] private float SetY;
	// Use this for initialization
	void Awake() {
		transform.SetLocalPositionY(SetY);
	}
}

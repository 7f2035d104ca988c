using UnityEngine;

public class TestDialog : MonoBehaviour {

	[SerializeField]
	GameObject circle;

	// Use this for initialization
	void Start () {
		Hide ();
	}
	
	// Update is called once per frame
	void Update () {
		
		circle.transform.Rotate(new Vector3(0 , 0 , 45 * Time.deltaTime ));
	}

	public void Show(){
		circle.SetActive(true);
	}

	public void Hide(){
		circle.SetActive(false);
	}
}

using UnityEngine;

public class ChallengePopUp : MonoBehaviour {

    private tk2dSprite mSprite;
    private tk2dButton mButton;

	// Use this for initialization
	void Start () {
        mSprite = GetComponent<tk2dSprite>();
        mButton = GetComponent<tk2dButton>();
	}
	
	// Update is called once per frame
	void Update () {
        mButton.enabled = (mSprite.color.a >= 0.5f);
	}
}

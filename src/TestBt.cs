using UnityEngine;

public class TestBt : MonoBehaviour {

    [SerializeField]
    private tk2dButton button;
        
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void Valid()
    {
        button.enabled = true;
        button.GetComponent<tk2dSprite>().color = new Color(1,1,1);
        
    }

    public void Invalid()
    {
        button.enabled = false;

        button.GetComponent<tk2dSprite>().color = new Color(0.3f,0.3f,0.3f);
    }
}

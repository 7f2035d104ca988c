using UnityEngine;

public class Challenge_ObjMove : MonoBehaviour
{
	[SerializeField][Header("移動速度")]
	private Vector2								MOVE_SPEED;

	[SerializeField][Header("移動距離")]
	private Vector2								MOVE_LENGTH;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( SingletonCustom<Challenge_StageManager>.Instance.IsGameEnd() == true ) {
			return;
		}
	}
}

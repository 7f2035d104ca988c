/*
 * On Awake, moves the object to SetY unless it is zero, and sets the sliced sprite's height to
 * 672, keeping its width.
 */
using UnityEngine;

public class IponeX_Fix : MonoBehaviour 
{

	[HeaderAttribute("Y")]
	[SerializeField]
	float SetY;


	[HeaderAttribute("")]
	[SerializeField]
	tk2dSlicedSprite mFixslicedSprite;


	void Awake()
	{
		if(SetY != 0)transform.SetLocalPositionY(SetY);
		if(mFixslicedSprite != null)mFixslicedSprite.dimensions = new Vector2(mFixslicedSprite.dimensions.x,672);
	}

}

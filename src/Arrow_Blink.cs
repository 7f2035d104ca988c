/*
 * Sets the sprite's alpha each frame to sin(elapsed time × BLINK_SPEED), so one blink cycle lasts
 * 2π / BLINK_SPEED seconds.
 */
using UnityEngine;

public class Arrow_Blink : MonoBehaviour
{
	[SerializeField]
	private tk2dSpriteController	mSprite;
	[SerializeField]
	private float					BLINK_SPEED;
	private float					mTime;
	

	private void Awake()
	{
		mTime = 0;
	}

	private void Update()
	{
		mTime += Time.deltaTime;
		mSprite.ColorA = Mathf . Sin( mTime * BLINK_SPEED );
	}
}

/*
 * Pulses each listed transform's scale around the scale it had at Awake, following a sine of
 * elapsed time; Reset restores those scales and restarts the cycle.
 */
using UnityEngine;

public class Object_Stress : MonoBehaviour
{
	public Transform[]	mSprite;
	[SerializeField]
	private float		STRESS_SPEED;
	private float		mTime;
	private Vector3[]	mSpriteSize;
	[SerializeField]
	private float		STRESS_SCALE;

	private void Awake()
	{
		mTime = 0;
		mSpriteSize = new Vector3[ mSprite . Length ];
		for( int i = 0; i < mSprite . Length; i++ )
		{
			mSpriteSize[ i ] = mSprite[ i ].transform.localScale;
		}
		// Turns the inspector value into an amplitude: 1.2 becomes 0.2, so scale swings between
		// 0.8× and 1.2× the stored size.
		STRESS_SCALE -= 1;
	}

	private void Update()
	{
		mTime += Time.deltaTime;
		for( int i = 0; i < mSprite . Length; i++ )
		{
			mSprite[ i ] . transform . localScale = mSpriteSize[ i ] * ( 1 + Mathf . Sin( mTime * STRESS_SPEED ) * STRESS_SCALE );
		}
	}

	public void Reset()
	{
		mTime = 0;
		for( int i = 0; i < mSprite . Length; i++ )
		{
			mSprite[ i ] . transform . localScale = mSpriteSize[ i ];
		}
	}
}

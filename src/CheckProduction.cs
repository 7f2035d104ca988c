/*
 * Bounces each Check text up by mMoveLength and back in a rippling wave, first after
 * mStartIntercal seconds and then every mProductionInterval seconds. OnEnable resets the timer and
 * snaps the texts to local y 0; Update launches one coroutine per text for each wave.
 */
using UnityEngine;
using System.Collections;

public class CheckProduction : MonoBehaviour
{
	[Header("初期遅延時間")]
	[SerializeField]
	private float	mStartIntercal;

	[Header("Check文字")]
	[SerializeField]
	private GameObject[]    mCheckText;

	[Header("演出インターバル")]
	[SerializeField]
	private float            mProductionInterval;
	private float            mProductionIntervalTime;

	[Header("演出時間")]
	[SerializeField]
	private float	PRODUCTION_TIME;

	[Header("移動高さ")]
	[SerializeField]
	private float	mMoveLength;

	private void OnEnable()
	{
		mProductionIntervalTime = mStartIntercal;
		for( int i = 0; i < mCheckText . Length; i++ )
		{
			iTween.MoveTo( mCheckText[ i ] . gameObject , iTween.Hash( iTween.PARAM_LIST.IS_LOCAL , true , iTween.PARAM_LIST.Y , 0 , iTween.PARAM_LIST.TIME , 0 ) );
		}
	}

	private void Update()
	{
		mProductionIntervalTime -= Time.deltaTime;
		if( mProductionIntervalTime <= 0 )
		{
			for( int i = 0; i < mCheckText . Length; i++ )
			{
				// Text i waits 0.05 × (i + 1) s, so the texts start one after another in array
				// order.
				StartCoroutine( _DirectionStart( i , 0.05f * ( i + 1 ) ) );
			}
			mProductionIntervalTime = mProductionInterval;
		}
	}

	private IEnumerator _DirectionStart( int _no , float _waitTime ) 
	{
		yield return new WaitForSeconds( _waitTime );
		
		// The wait is applied twice, once by the coroutine and once as the tween delay, so text 0
		// rises 0.1 s and text 2 rises 0.3 s after the wave fires.
		iTween.MoveTo( mCheckText[ _no ] . gameObject , iTween.Hash( iTween.PARAM_LIST.IS_LOCAL , true , iTween.PARAM_LIST.Y , mMoveLength , iTween.PARAM_LIST.TIME , PRODUCTION_TIME , iTween.PARAM_LIST.DELAY , _waitTime , iTween.PARAM_LIST.EASE_TYPE , iTween.EaseType.easeInOutQuad ) );
		// Delayed by one more PRODUCTION_TIME, the return to y 0 begins as the rise ends.
		iTween.MoveTo( mCheckText[ _no ] . gameObject , iTween.Hash( iTween.PARAM_LIST.IS_LOCAL , true , iTween.PARAM_LIST.Y , 0 , iTween.PARAM_LIST.TIME , PRODUCTION_TIME , iTween.PARAM_LIST.DELAY , _waitTime + PRODUCTION_TIME , iTween.PARAM_LIST.EASE_TYPE , iTween.EaseType.easeInOutQuad ) );
	}
}

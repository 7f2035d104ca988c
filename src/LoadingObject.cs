/*
 * Each time the object is enabled, it picks one of five loading sprites using a roll from 0 to 99
 * checked against rising thresholds.
 */
using UnityEngine;

// ローディングオブジェクト
public class LoadingObject : MonoBehaviour
{
	[SerializeField]
	private tk2dSpriteController mSprite;		// スプライト

	private int mCreateRand;					// 生成するスプライトの種類
	/// <summary>
	/// Rising upper bounds, each with its index: a roll of 75 first fits 80, so it picks
	/// loading_obj_1, and a roll of 90 first fits 100, so it picks loading_obj_4.
	/// </summary>
	private int[] CREATE_PERCENT = new int[] { 70,80,85,88,100 }; 

	private void Start()
	{

	}
		
	private void OnEnable () 
	{
		mCreateRand = Random.Range(0,100);
		Debug.Log("mCreateRand = "+mCreateRand);
		for( int i=0;i<CREATE_PERCENT.Length;i++ ){
			if( mCreateRand <= CREATE_PERCENT[i] ){
				Debug.Log("Create No = "+i);
				mSprite.TextureName = "loading_obj_"+i;
				return;
			}
		}
	}
}

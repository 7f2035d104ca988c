/*
 * Shows stamina as a row of heart sprites, each switched between an on texture and an off texture,
 * and keeps that row in step with the heart count stored in StageEditDataManager. UpdateHeart
 * rebuilds the row from the stored count whenever the object is enabled, and it sets mInit. Update
 * waits for mInit, then asks NiftyNetwork for healed stamina once per UPDATE_INTERVAL of unscaled
 * time. ReduceHeart and AddHeart change the stored count first and then switch hearts off from the
 * right end or on from the left end. Each can also play a tween and a HeartHealEffect, and
 * mHeartHealEffect keeps at most one effect per heart slot.
 */
using UnityEngine;

/// <summary>
/// Heart list manager.
/// </summary>
public class HeartListManager : MonoBehaviour
{
	//===========================================================
	//
	//	定数
	// 
	//===========================================================
	string TEX_OFF_NAME = "challenge_heart_off";
	/// <summary>
	/// Only the off texture takes the Define.TEXTURE_ENGLISH_NAME suffix in English. The on texture
	/// uses this one name in every language.
	/// </summary>
	string TEX_ON_NAME = "challenge_heart_on";

	/// <summary>
	/// スタミナ管理から通信を行っている秒数間隔
	/// =====  インゲーム中の回復通信も計っている為 =======
	/// インゲーム開始時にスタミナを減らし、　同時にスタミナサーバに通信一リクエスト使い数値を更新する為
	/// </summary>
	float UPDATE_INTERVAL = 1f;

	//===========================================================
	//
	//	プライベートメソッド
	// 
	//===========================================================
	void Awake()
	{
		// The effect array has the same length as mHeart, so effect slot i always belongs to heart
		// i. Awake runs before OnEnable, so the array exists before any heart is updated.
		mHeartHealEffect = new HeartHealEffect[ mHeart.Length ];
	}

	void OnEnable()
	{
		// The row is rebuilt from the stored count each time the object is enabled. This picks up
		// any change to the count made while the object was inactive.
		UpdateHeart();
	}

	void Update()
	{
		//未初期化なら処理しない
		if( mInit == false )
		{
			return;
		}

		// Unscaled time keeps the timer running while the game's time scale is zero.
		mUpdateInterval += Time.unscaledDeltaTime; //前概念アップデートから経過時間を積算

		//基準時間まで計時の積算時間が行ったら
		if( mUpdateInterval >= UPDATE_INTERVAL )
		{
			//スタミナ回復
			var num = SingletonCustom< NiftyNetwork >.Instance.StaminaHeal();
			// The display changes only when StaminaHeal reports a positive number of recovered
			// hearts.
			if( num > 0 ) //回復した数が有れば
			{
				// AddHeart also adds num to the stored count, so the count is not updated a second
				// time here.
				AddHeart( num, true );

				//完全に体力が回復したか
				if( mHeart[ mHeart.Length -1 ].TextureName == TEX_ON_NAME ) //入っているだけだと、体力0状態からの回復かわからないからon画像を参照
				{
					//回復しきった場合に、終了処理を行う
					SingletonCustom< NiftyNetwork >.Instance.StaminaHealed( num, true );
				}
				else
				{
					//回復しきっていない場合に、しきっていない時の回復終了処理を行う
					SingletonCustom< NiftyNetwork >.Instance.StaminaHealed( num, false );
				}
			}

			//時間初期化
			mUpdateInterval = 0;
		}
	}

	/// <summary>
	/// ハートを減らす
	/// </summary>
	public void ReduceHeart( int num = 1 ,bool _production = true )
	{
		// The stored count is changed before any sprite is touched. The loop below only decides
		// which hearts to switch off.
		StageEditDataManager.SetHeartNum( StageEditDataManager.GetHeartNum() - num );
			
		// StaminaDamage is called once per ReduceHeart call, whatever the value of num.
		SingletonCustom< NiftyNetwork >.Instance.StaminaDamage();
		if ( DebugManager.Instance.IsShowLog() )
		{
			Debug.Log("スタミナを減らす = " + StageEditDataManager.GetHeartNum() );
		}

		// Hearts are cleared from the last slot down, and only hearts showing TEX_ON_NAME count.
		// Example with 5 hearts, 3 on, num 1: slots 4 and 3 are skipped, slot 2 is switched off,
		// num drops to 0 and the loop stops.
		for( int i = ( mHeart.Length - 1 ); i >= 0; i -- ) //使用できる最大スタミナ分ループをかける
		{
			//チャレンジ中に変更された数から、更に減算した為、ハートのオン状態を調べ、消していく
			if( mHeart[ i ].TextureName == TEX_ON_NAME )
			{
				num --;
				//減算を行った
				//ハートを消す
				//体力0画像に更新
				if ( Define.IsEnglishLanguage () ) //英語
				{
					mHeart[ i ].TextureName = TEX_OFF_NAME + Define.TEXTURE_ENGLISH_NAME;
				}
				else
				{
					mHeart[ i ].TextureName = TEX_OFF_NAME;
				}

				//回復演出を行っているアニメーションを止める
				iTween.Stop ( mHeart[ i ].gameObject );
				mHeart[ i ].transform.SetLocalScale( 1f, 1f, 1f );

				if( _production ) //演出を行う
				{
					//回復演出を作成
					if( mHeartHealEffect[ i ] != null ) //再生されていたら削除
					{
						// Any earlier effect in this slot is destroyed, so at most one effect
						// exists per heart.
						Destroy( mHeartHealEffect[ i ].gameObject );
					}
					mHeartHealEffect[ i ] = Instantiate( mHeartHealEffectPref, mHeart[ i ].transform.position, Quaternion.identity ); //エフェクトを作成
					mHeartHealEffect[ i ].transform.parent = transform; //親を設定

					mHeartHealEffect[ i ].mEffectNo = i;
					// The effect plays with false here, and with true in AddHeart.
					mHeartHealEffect[ i ].Play ( false );
				}

				if ( DebugManager.Instance.IsShowLog() )
				{
					Debug.Log(i + " : スタミナを減らす : " + num);
				}

				//マイナスになった
				if( num <= 0)
				{
					// If fewer hearts are on than num, the loop ends at slot 0 without reaching
					// this break.
					break;
				}
			}
		}
	}

	/// <summary>
	/// スタミナをを回復させる
	/// </summary>
	/// <param name="num">増やす数</param>
	public void AddHeart( int num = 1, bool _production = true )
	{
		StageEditDataManager.SetHeartNum( StageEditDataManager.GetHeartNum() + num );

		if ( DebugManager.Instance.IsShowLog() )
		{
			Debug.Log("スタミナを増やす = " + StageEditDataManager.GetHeartNum() );
		}

		// Hearts are filled from slot 0 upward. Both off names are checked because the language
		// may have changed since the heart was switched off.
		for( int i = 0; i < mHeart.Length; i ++ ) //使用できる最大スタミナ分ループをかける
		{
			if( ( mHeart[ i ].TextureName == TEX_OFF_NAME ) || ( mHeart[ i ].TextureName == TEX_OFF_NAME + Define.TEXTURE_ENGLISH_NAME ) ) //置き換えられている言語のハートなら
			{
				//回復させる分(増やす分)の体力を、回復していないハートを回復させながら追加していく
				num --;

						//ハート画像を回復後に更新する
				mHeart[ i ].TextureName = TEX_ON_NAME;
				mHeart[ i ].transform.SetLocalScale( 1f, 1f, 1f );

				// ScaleFrom with X and Y at 0 grows the heart from nothing to its current scale.
				// It waits 0.5 s, runs for 1 s and ignores the time scale.
				if( _production ) //演出を行う
				{
					//回復演出
					iTween.ScaleFrom(
						mHeart[ i ].gameObject,
						iTween.Hash( 
							iTween.PARAM_LIST.X, 0, 
							iTween.PARAM_LIST.Y, 0, 
							iTween.PARAM_LIST.TIME , 1.0f, 
							iTween.PARAM_LIST.DELAY, 0.5f,
							iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBackPowerful ,
							iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true
							)
						);

					//回復エフェクトを作成
					if( mHeartHealEffect[ i ] != null )
					{
						Destroy( mHeartHealEffect[ i ].gameObject );
					}
					mHeartHealEffect[ i ] = Instantiate( mHeartHealEffectPref, mHeart[ i ].transform.position, Quaternion.identity ); //エフェクトを作成
					mHeartHealEffect[ i ].transform.parent = transform; //親を設定

					mHeartHealEffect[ i ].mEffectNo = i; //現在のハート
					mHeartHealEffect[ i ].Play ( true );
				}

				if ( DebugManager.Instance.IsShowLog() )
				{
					Debug.Log( i + " : スタミナを増やす : ");
				}

				// Filling stops once num reaches 0. If there are more hearts to add than off
				// hearts, the loop simply ends.
				if( num <= 0 ) 
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// ハートを更新する
	/// </summary>
	public void UpdateHeart()
	{
		//ハートを初期化
		for( int i = 0; i < mHeart.Length; i ++ ) //使用できる最大スタミナ分ループをかける
		{
			// Every heart is first reset to the off texture for the current language, then the
			// first GetHeartNum() hearts are switched on.
			if ( Define.IsEnglishLanguage () ) //英語
			{
				mHeart[ i ].TextureName = TEX_OFF_NAME + Define.TEXTURE_ENGLISH_NAME;
			}
			else
			{
				mHeart[ i ].TextureName = TEX_OFF_NAME;
			}
			mHeart[ i ].transform.SetLocalScale( 1f, 1f, 1f );
		}

		//スタミナ数分、ハートを再セット
		for( var i = 0; i < StageEditDataManager.GetHeartNum(); i ++ )
		{
			// The stored count indexes mHeart directly, so it must not be larger than
			// mHeart.Length.
			mHeart[ i ].TextureName = TEX_ON_NAME;
		}

		if ( DebugManager.Instance.IsShowLog() )
		{
			Debug.Log("初期化 : スタミナ = " + StageEditDataManager.GetHeartNum() );
		}
		//初期化完了
		mInit = true;
	}

	/// <summary>
	/// よりイージーアウトにしたイージングアニメ―ション
	/// </summary>
	/// <param name="start"></param>
	/// <param name="end"></param>
	/// <param name="value"></param>
	/// <returns></returns>
	private float easeOutBackPowerfull( float start, float end, float value )
	{
		// _s sets the overshoot. With value in 0..1, value becomes value-1. At value 0 the result
		// is start, since (-1)(-1)(-(_s+1)+_s)+1 = 0. At value 1 the result is end.
		float _s = 5.00158f;

		end -= start;
		value = value / 1f - 1; //0.9 1.0

		return end * (  ( value ) * value * ( ( _s + 1 ) * value + _s ) + 1 ) + start;
	}
	//===========================================================
	//
	//	プライベートメンバ
	// 
	//===========================================================
	#region ハート
	[SerializeField, Header("ハート")]
	private tk2dSpriteController[] mHeart;
	#endregion

	#region 回復エフェクト
	/// <summary>
	/// 回復エフェクト
	/// </summary>
	[SerializeField, Header("回復エフェクト")]
	private HeartHealEffect mHeartHealEffectPref;
	/// <summary>
	/// This holds the effect currently alive for each heart slot, or null if the slot has none.
	/// </summary>
	private HeartHealEffect[] mHeartHealEffect;
	#endregion

	/// <summary>
	/// 通信更新を行っている時間
	/// </summary>
	private float mUpdateInterval;

	/// <summary>
	/// 初期化完了したか
	/// </summary>
	private bool mInit;
}

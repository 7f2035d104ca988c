/*
 * Decides whether a new day has begun since the last daily reward. It works from two PlayerPrefs
 * values: a saved standard time and the device uptime in milliseconds when it was saved.
 * IsDayPasses loads both and returns true on first launch. DataUpdate must be called after
 * IsDayPasses, because it reuses the mOperationTime, mOperationTimeOld and mStandardTime that
 * IsDayPasses filled. DataUpdate then writes the new uptime and the new standard time.
 */
using UnityEngine;
using System;

public class DailyConfirmkManager : SingletonCustom<DailyConfirmkManager> {
	[SerializeField]
	bool						DEBUG						= false;

	//	端末稼働時間
	TimeSpan				mOperationTime;					//	今回の両方合わせた時間
	TimeSpan				mOperationTimeOld;				//	前回の端末稼働時間
	
	//	経過時間
	DateTime				mCheckTime;
	TimeSpan				mCheckTimeSpan;
	
	//	日付が変わるまでの時間
	TimeSpan				mChangeTime;

	private DateTime		mStandardTime				= new DateTime();
	
	//編集用フィールド　端末稼働時刻強制上書き
	[SerializeField]
	int						DEBUG_OPERATION_TIME		= -1;

	//	定数
	readonly int			TIME_ON_THE_DAY				= 1000 * 60 * 60 * 24;		//１日
	readonly int			HOUR_CONVERT_MILLISECONDS	= 1000 * 60 * 60;				//１時間をミリセコンドに変換したもの
	string					PREF_STANDARD_TIME			= "PREF_STANDARD_TIME";			//日付が変わるまでの基準時間
	string					PREF_OPERATION_TIME			= "PREF_OPERATION_TIME";		//端末稼働時間
	string					PREF_FIRST_START			= "PREF_FIRST_START";			//初めて起動しました。
	readonly int			RESTART_LIMIT				= 1000 * 60 * 5;	//再起動と認識する時間の上限値

	private void LoadStandardTime()
	{
		// A missing key defaults to the current time.
		mStandardTime = DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString(PREF_STANDARD_TIME, DateTime.Now.ToBinary().ToString()))); 
		if(DEBUG)
		{
			Debug.Log("保存された基準時間 = " + mStandardTime);
		}
	}
	
	public DateTime GetStandardTime()
	{
		return DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString(PREF_STANDARD_TIME, DateTime.Now.ToBinary().ToString())));
	}
	
	private void SaveStandardTime(DateTime _nowTime)
	{
		PlayerPrefs.SetString(PREF_STANDARD_TIME, _nowTime.ToBinary().ToString());
		PlayerPrefs.Save();
	}
	
	private void SaveOperationTime(int _nowOperationTime)
	{
		PlayerPrefs.SetString(PREF_OPERATION_TIME, _nowOperationTime.ToString());
		PlayerPrefs.Save();			
	}
	
	private int GetOperationTime()
	{
		//	プラスの数だけを取る
		return (Environment.TickCount & Int32.MaxValue);
	}


	/// <summary>
	/// 日付が変わったかどうか
	/// </summary>
	public bool IsDayPasses()
	{
		// The default "0" gives zero saved uptime, so any current uptime counts as elapsed time.
		mOperationTimeOld = new TimeSpan(0, 0, 0, 0, int.Parse(PlayerPrefs.GetString(PREF_OPERATION_TIME, "0")));
		if(DEBUG)
		{
			Debug.Log("保存された端末稼働時間 = " + (mOperationTimeOld.Ticks / 10000));
		}
		
		LoadStandardTime();
		
		if(0 == PlayerPrefs.GetInt(PREF_FIRST_START, 0))
		{
			if(DEBUG)
			{Debug.Log("初回起動なので無条件で引ける");}
			return true;
		}
		
		if(DEBUG && DEBUG_OPERATION_TIME != -1)
		{
			mOperationTime			= new TimeSpan(0, 0, 0, 0, DEBUG_OPERATION_TIME);
		}
		else
		{
			mOperationTime			= new TimeSpan(0, 0, 0, 0, GetOperationTime());
		}
		// Current uptime below the saved uptime means the device restarted or the counter wrapped.
		// In that case elapsed uptime is meaningless, so the check falls back on the uptime alone
		// or on the wall-clock date.
		if(mOperationTime.Ticks - mOperationTimeOld.Ticks < 0)
		{
			//	再起動したことを認識
			if(mOperationTime.Days >= 1)
			{
				if(DEBUG)
				{Debug.Log("端末がリセットされてから２４時間が経過した");}
				return true;
			}

			if((DateTime.Now.Date - mStandardTime.Date).Days >= 1)
			{
				if(DEBUG)
				{Debug.Log("前回引いた日から１日が経過した");}
				return true;
			}
			
			return false;
		}
		
		mCheckTimeSpan = mOperationTime - mOperationTimeOld;
		if(DEBUG)
		{
			Debug.Log("前回引いた時刻 = " + mStandardTime.Hour);
			Debug.Log("経過時間 = " + (mCheckTimeSpan.Ticks/10000 / 1000f / 60f / 60f));
			Debug.Log("今回引いた時刻 = " + ((mStandardTime.Hour*HOUR_CONVERT_MILLISECONDS + mCheckTimeSpan.Ticks/10000) / 1000f / 60f / 60f));
		}
		// Ticks/10000 converts to milliseconds. For example, a reward at 22:10 gives 79,800,000;
		// it returns true once the uptime since then reaches 6,600,000 (1 h 50 min), at midnight,
		// when the sum reaches TIME_ON_THE_DAY.
		if(mStandardTime.TimeOfDay.Ticks/10000 + mCheckTimeSpan.Ticks/10000 >= TIME_ON_THE_DAY)
		{
			if(DEBUG)
			{Debug.Log("日付が変わったので引く");}
			return true;
		}

		return false;
	}

	public void DataUpdate()
	{
		//	データ更新
		if(DEBUG && DEBUG_OPERATION_TIME != -1)
		{
			SaveOperationTime(DEBUG_OPERATION_TIME);
			Debug.Log("経過時間保存 : " + DEBUG_OPERATION_TIME);
		}
		else
		{
			SaveOperationTime(GetOperationTime());
			if(DEBUG)
			{
				Debug.Log("経過時間保存 : " + GetOperationTime());
			}
		}
		
		if(0 == PlayerPrefs.GetInt(PREF_FIRST_START, 0))
		{
			PlayerPrefs.SetInt(PREF_FIRST_START, 1);
			PlayerPrefs.Save();

			SaveStandardTime(DateTime.Now);
			return;
		}

		mCheckTime		= mStandardTime;
		// This is the same restart test as in IsDayPasses. After a restart, the standard time is
		// reset to now. Otherwise it advances by elapsed uptime, so a change to the device clock
		// does not move it.
		if(mOperationTime.Ticks - mOperationTimeOld.Ticks < 0)
		{
			SaveStandardTime(DateTime.Now);
		}
		else
		{
			mCheckTime	= mStandardTime;
			mCheckTime	+= mOperationTime - mOperationTimeOld;

			if(DEBUG)
			{
				Debug.Log("引いた時刻 = " + mCheckTime);
			}
			SaveStandardTime(mCheckTime);
		}

	}
}

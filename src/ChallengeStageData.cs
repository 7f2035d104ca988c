using UnityEngine;

public class ChallengeStageData : SingletonCustom<ChallengeStageData>
{
	#region パブリックメンバ
	[System.Serializable]
	public struct AreaList
	{
		[Header("ステージデータ名")]
		public string[] stagePrefabName;
	}

	/// <summary>
	/// エリアウェーブデータ
	/// </summary>
	[Header("チャレンジステージデータ")]
	public AreaList[] stageList;
	#endregion

	#region プライベートメンバ

	/// <summary>
	/// ステージデータ情報
	/// </summary>
	Challenge_Stage[,] stagePrefab;


	#endregion
	#region パブリックメソッド
	public void Awake()
	{
		if ( stagePrefab == null || stagePrefab.Length > 0)
		{
			stagePrefab = new Challenge_Stage[stageList.Length , stageList[ 0 ].stagePrefabName.Length ];
		}
	}

	/// <summary>
	/// ステージのプレハブデータを[オンデマンド]で取得
	/// </summary>
	/// <returns>The stage prefab.</returns>
	/// <param name="_areaNo">エリア.</param>
	/// <param name="_stageNo">ステージNO.</param>
	public Challenge_Stage GetStagePrefab( int _areaNo, int _stageNo )
	{
		if ( stagePrefab[ _areaNo,_stageNo ] == null )
		{
			//ステージプレハブをロード
			stagePrefab[ _areaNo,_stageNo ] = Resources.Load<Challenge_Stage>( "ChallengeStage/Area_" + _areaNo + "/" + stageList[ _areaNo ].stagePrefabName[ _stageNo ] );

			if( stagePrefab[ _areaNo,_stageNo ] == null )
			{
				Debug.Log("null ");
			}
		}

		return stagePrefab[ _areaNo,_stageNo ];
	}

	/// <summary>
	/// エリア数を取得
	/// </summary>
	/// <returns>The area number.</returns>
	public int GetAreaNum()
	{
		return stageList.Length;
	}

	/// <summary>
	/// ステージ数を取得
	/// </summary>
	/// <returns>The stage number.</returns>
	public int GetStageNum()
	{
		return stagePrefab.GetLength( 1 );
	}
	#endregion
}

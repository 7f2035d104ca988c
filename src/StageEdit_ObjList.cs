using UnityEngine;

/// <summary>
/// オブジェ情報
/// </summary>
public class StageEdit_ObjList : MonoBehaviour {

	//--- 外部参照パラメータ ---
	//生成オブジェ(エディットモード)
	[Header("生成オブジェ(エディット)")]
	[SerializeField] private StageEdit_Obj[]		mEditStageObjPref;	//ステージ

	//生成オブジェ
	[Header("生成オブジェ")]
	[SerializeField] private StageEdit_Obj[]	mStageObjPref;	//ステージ

	/// <summary>
	/// エディット時のオブジェクトリスト
	/// </summary>
	public StageEdit_Obj[] GetEditStageObjList(){
		return mEditStageObjPref;
	}

	/// <summary>
	/// オブジェクトリスト
	/// </summary>
	public StageEdit_Obj[] GetStageObjList(){
		return mStageObjPref;
	}
}

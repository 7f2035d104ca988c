/*
 * When the inspector flag Debug_Stage is set, the first Update that sees it instantiates every
 * challenge stage prefab as a child of this object, all at one offset position. mDebugMode keeps
 * this from repeating.
 */
using UnityEngine;

public class DebugChallengeStage : MonoBehaviour {

	[Header("")]

	[SerializeField] private bool Debug_Stage;

	private bool mDebugMode;

	private Challenge_Stage mStagePref;
	private Challenge_Stage mStage;

	void Start() {
		mDebugMode = false;
	}

	void Update() {

		if (Debug_Stage == true && mDebugMode == false) {
			CreateStage();
			mDebugMode = true;
		}
		
	}

	void CreateStage() {

		for (int i = 0; i < Define.STAGE_NUM * SingletonCustom<ChallengeStageData>.Instance.GetAreaNum(); i++)
		{
			// The area comes from integer division, while the stage number runs on across areas.
			// Example: if STAGE_NUM were 10, i = 23 gives area 2 and stage number 24.
			int area = i / Define.STAGE_NUM;

			mStagePref = SingletonCustom<ChallengeStageData>.Instance.GetStagePrefab(area, i + 1);
			mStage = Instantiate(mStagePref, transform.position + CalcManager.mCalcVector3, mStagePref.transform.rotation);

			mStage.transform.parent = gameObject.transform;
		}
	}
}

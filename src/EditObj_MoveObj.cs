/*
 * Moves the target back and forth along a path whose second point is first pushed out by the
 * object's grid footprint. Move lerps between the current and next path points over SectionTime
 * and steps to the next point within 2.5 units. A ball that touches the platform gets the target's
 * latest displacement so it rides along. With SleepOnAwake set, the platform stays still until the
 * ball first hits it.
 */
using UnityEngine;

public class EditObj_MoveObj :PingPongEventObject 
{
	[SerializeField]	Transform target;
	[SerializeField]	Transform PathList;
	MovePath MovingPath;
	Transform nextPosition,nowPosition;
	Vector3 prevPosition;

	[HeaderAttribute("パス")]
	[SerializeField]	Transform[] PATH;

	[HeaderAttribute("オブジェクトデータ")]
	[SerializeField]   StageEdit_Obj mObjData;


	[SerializeField]	float aroundTime = 2f;
	[SerializeField]	bool SleepOnAwake;


	//：現在位置から移動量
	Vector3 deltaPosition{get{return target.position - prevPosition;}}

	//：１区間に掛ける割合
	float SectionTime{get{return aroundTime / (MovingPath.Path.Length -1) /2;}}

	float countTime;
	Vector3 defaultScale;
	Vector3 m_PrevPosition;


	bool frameFirst;

	void Start () 
	{

		// A 3x1 footprint moves PATH[1] by two grid widths in x and none in y.
		PATH[1].AddLocalPosition(StageEdit_Stage.GRID_SIZE.x*(mObjData.GetSize(true).x-1), StageEdit_Stage.GRID_SIZE.y*(mObjData.GetSize(true).y-1),0);

		MovingPath = new MovePath(PATH,Direction.Foward);
		nowPosition = nextPosition = PATH[0];
		target.position  = prevPosition = nextPosition.position ;

		Debug.Log("name = "+name + "   path="+MovingPath.Path.Length+"    sectionTime = "+SectionTime);
	}

	void Update () 
	{
		frameFirst = false;
		Move();
	}


	void Move()
	{
		prevPosition = target.position;	// 止まっている間の移動量は0
		if(isStop)return;
		if(SleepOnAwake)return;

		countTime += Time.deltaTime;
		float time = countTime / SectionTime;

		target.position = Vector3.Lerp(nowPosition.position,nextPosition.position,time);

		if(Vector3.Distance(target.position , nextPosition.position) <= 2.5f)
		{
			countTime = 0;
			nowPosition = nextPosition;
			nextPosition = MovingPath.Next();
		}
	}

	void CorreVel(Transform _col)
	{
		// Several collision callbacks in one frame shift the ball only once, until Update clears
		// the flag.
		if(frameFirst)return;
		_col.transform.position += target.position - prevPosition;

		frameFirst = true;
	}

	void OnCollisionEnter2D(Collision2D _col)
	{
		if(_col.transform.tag != Challenge_Data.TAG_BALL)return;

		if(SleepOnAwake)
		{
			SleepOnAwake = false;
		}

		CorreVel(_col.transform);

	}
	void OnCollisionStay2D(Collision2D _col)
	{

		if(_col.transform.tag != Challenge_Data.TAG_BALL)return;

		CorreVel(_col.transform);

	}
	void OnCollisionExit2D(Collision2D _col)
	{
		if(_col.transform.tag != Challenge_Data.TAG_BALL)return;

		CorreVel(_col.transform);

	}

}

/*
 * Moves target back and forth along the child waypoints of PathList and carries touching balls
 * with it. Start gathers the waypoints and snaps target to the first one. Update lerps between the
 * current and next waypoint, and when within 5 units it takes the next waypoint from MovePath.
 * Collision callbacks add target's movement for the frame to Ball-tagged objects, at most once per
 * frame; a ball hit also wakes a mover that starts asleep.
 */
using UnityEngine;
using System.Linq;

public class LerpMoveRigidbody : PingPongEventObject
{
	[SerializeField] private Transform target;

	[SerializeField] private Transform PathList;
	[SerializeField] private float aroundTime = 2f;

	private MovePath MovingPath;

	private Transform nextPosition;

	private Transform nowPosition;

	private Vector3 prevPosition;

	[SerializeField] private bool SleepOnAwake;

	float countTime ;

	private Vector3 defaultScale;

	private Vector3 m_PrevPosition;
	private Vector3 deltaPosition { get { return target.position - prevPosition; } }

	/// <summary>
	/// Example: an aroundTime of 2 with 5 waypoints gives 2 / 4 / 2 = 0.25 s per section, so
	/// covering the path once takes 1 s, half of aroundTime.
	/// </summary>
	float SectionTime { get { return aroundTime / (MovingPath.Path.Length - 1) / 2f; } }

	bool frameFirst;
	void Start()
	{
		// GetComponentsInChildren also returns PathList itself, so it is filtered out by name.
		Transform[] paths = PathList.GetComponentsInChildren<Transform> ().Where (t => t.name != PathList.name).ToArray ();
		MovingPath = new MovePath (paths, Direction.Foward);
		nowPosition = nextPosition = paths [0];
		target.position = prevPosition = nextPosition.position;
	}

	void Update(){
		// Reset each frame so that CorreVel can apply the displacement once in this frame.
		frameFirst = false;
		Move ();
	}

	void Move()
	{
		if (isStop == true)
		{
			return;
		}

		if (SleepOnAwake == true) {
			return;
		}

		// Stored before moving so that target.position - prevPosition is exactly this frame's
		// step, which CorreVel adds to balls.
		prevPosition = target.position;

		countTime += Time.deltaTime;
		float rate = countTime / SectionTime;

		target.position = Vector3.Lerp(nowPosition.position, nextPosition.position, rate);

		// Vector3.Lerp clamps rate at 1, so target ends up on the waypoint and passes this 5-unit
		// check once its section time is up.
		if (Vector3.Distance (target.position, nextPosition.position) <= 5f) {
			countTime = 0;

			nowPosition = nextPosition;
			nextPosition = MovingPath.Next();
		}
	}

	void CorreVel (Transform _col) {
		if (frameFirst)
			return;
		_col.transform.position += target.position - prevPosition;
		frameFirst = true;
	}

	void OnCollisionEnter2D(Collision2D _col)
	{
		if (_col.transform.tag != Challenge_Data.TAG_BALL)
			return;
		// The first ball contact wakes a mover set to sleep on awake, and it starts moving on the
		// next Update.
		if(SleepOnAwake){
			SleepOnAwake = false;
		}

		CorreVel (_col.transform);
	}

	void OnCollisionStay2D(Collision2D _col) {
		if (_col.transform.tag != Challenge_Data.TAG_BALL)
			return;

		CorreVel (_col.transform);
	}

	void OnCollisionExit2D(Collision2D _col) {
		if (_col.transform.tag != Challenge_Data.TAG_BALL)
			return;

		CorreVel (_col.transform);
	}
}

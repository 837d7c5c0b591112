/*
 * Sends the agent toward goal every frame, holding it stopped until Player_Controller reports a
 * started stage, then stopping it again on stage clear.
 */
using UnityEngine;

public class NavMeshAgent_Controller : MonoBehaviour
{
	// ゴールの座標.
	public Transform goal;

	void Start ()
	{
		GetComponent<UnityEngine.AI.NavMeshAgent> ().isStopped = true;
		
		GetComponent<Animator> ().speed = 9.5f;
	}
	
	void Update ()
	{
		// ナビメッシュ使用.
		UnityEngine.AI.NavMeshAgent nav = GetComponent<UnityEngine.AI.NavMeshAgent> ();
		
		// Reassigned every frame so that a moving goal is followed.
		nav.destination = goal.position;
		
		// ステージスタート.
		if (Player_Controller.stagestartflag == 1 && Player_Controller.stageclearflag == 0)
		{
			nav.isStopped = false;
		}
		
		// 終了時は止まる.
		if (Player_Controller.stageclearflag == 1)
		{
			nav.isStopped = true;
		}
	}
}

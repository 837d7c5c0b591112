/*
 * Each physics step while the stage is running, not cleared and not paused, sets the cake's
 * horizontal velocity to 10, pointing away from the Player. The angle sways by up to 0.2 radians
 * (sin(slide)/5), and the vertical velocity is kept.
 */
using UnityEngine;

public class MoveCake_Controller : MonoBehaviour {
	private GameObject pacco;
	private float slide;

	void Start () {
		pacco = GameObject.FindGameObjectWithTag ("Player");
		slide = 0;
	}

	void FixedUpdate () {
		if (Player_Controller.stagestartflag == 1 && Player_Controller.stageclearflag == 0 && Player_Controller.pauseflag == 0) {
			float vx = Mathf.Atan2 (pacco.transform.position.x - transform.position.x, pacco.transform.position.z - transform.position.z);
			float speed_x = 10 * Mathf.Sin (Mathf.Sin (slide) / 5 + vx);
			float speed_z = 10 * Mathf.Cos (Mathf.Sin (slide) / 5 + vx);
			slide += Time.deltaTime;
			GetComponent<Rigidbody> ().velocity = new Vector3 (-speed_x, GetComponent<Rigidbody> ().velocity.y, -speed_z);
		}
	}
}

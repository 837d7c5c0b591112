/*
 * Drives a stationary boss that turns to face the player and fires beams at it. A beam charges
 * only while Player_Controller.cannon_was_used is 1. beam_flag passes the work between the two
 * loops: Update sets it to 1 after 0.25 s of charge, FixedUpdate spawns a beam and sets it to 2,
 * and the next Update sets it back to 0. Hits from objects named "ball" lower hp. The death check
 * runs inside Update's live-play gate.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boss3_Controller : MonoBehaviour
{
	float beam_time;
	/// <summary>
	/// 0 means charging, 1 means ready to fire in FixedUpdate, and 2 means just fired and waiting
	/// for Update to reset it.
	/// </summary>
	int beam_flag;
	/// <summary>
	/// After 20 beams, beam_time is set to -5, so the next beam needs 5.25 s of charge.
	/// </summary>
	int beam_count;
	public AudioClip se_beam;

	GameObject obj_pacco;

	public Object obj_beam;

	public static int killflag;

	float maxhp;
	float hp;
	float hp_f;
	GameObject hp_gauge;
	GameObject hp_gauge_all;
	GameObject hp_name;
	GameObject kill_effect;
	GameObject trans_huge_eye_ghost;

	void Start()
	{
		beam_time = 0f;
		beam_flag = 0;
		beam_count = 0;

		killflag = 0;

		obj_pacco = GameObject.FindWithTag("Player");
	
		// At 5 per hit this takes 80 hits.
		maxhp = 400f;
		hp = maxhp;
		hp_f = hp / maxhp;
		hp_gauge = GameObject.Find("Boss_HP_Gauge");
		hp_gauge_all = GameObject.Find("Boss_HP_Gauge_All");
		hp_name = GameObject.Find("Text_BossName");

		kill_effect = GameObject.Find("huge-eye-ghost_particle");

		trans_huge_eye_ghost = GameObject.Find("beam_gen");
	}

	void Update()
	{
		if (Player_Controller.stagestartflag == 1 &&
			Player_Controller.missflag == 0 &&
			Player_Controller.stageclearflag == 0 &&
			Player_Controller.pauseflag == 0 &&
			killflag == 0)
		{
			transform.LookAt(obj_pacco.transform);
			// LookAt can tilt the boss toward a player who is higher or lower, so only the yaw is
			// kept.
			transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);

			//Charge
			if (Player_Controller.cannon_was_used == 1) { beam_time += Time.deltaTime; }

			hp_f = hp / maxhp;
			hp_gauge.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, hp_f * 500f);

			//Beam
			if (beam_flag == 0 && beam_time > 0.25f) { beam_flag = 1; }
			else if(beam_flag == 2) { beam_flag = 0; }

			//倒した場合(HPが0の時)
			if (hp <= 0f && killflag == 0)
			{
				kill_effect.GetComponent<ParticleSystem>().Play();

				killflag = 1;
				hp = 0f;

				GetComponent<Light>().enabled = false;
				GetComponent<MeshRenderer>().enabled = false;

				hp_name.GetComponent<Text>().enabled = false;
				hp_gauge.GetComponent<RawImage>().enabled = false;
				hp_gauge_all.GetComponent<RawImage>().enabled = false;

				GetComponent<SphereCollider>().enabled = false;
				GetComponent<AudioSource>().enabled = false;

				GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().Stop();

				//ボスを倒した時のブロック落下開始
				BossKilledBlock_Controller.flag = 1;

				//Stop timer
				Player_Controller.timestopflag = 1;

			}
		}
	}

	void FixedUpdate()
	{
		if(Player_Controller.stagestartflag == 1 &&
			Player_Controller.missflag == 0 &&
			Player_Controller.stageclearflag == 0 &&
			Player_Controller.pauseflag == 0 &&
			killflag == 0 &&
			beam_flag == 1)
		{
			// The beam starts at the beam_gen object and keeps the prefab's local placement.
			GameObject obj_ball = (GameObject)Instantiate(obj_beam, trans_huge_eye_ghost.transform, false);
			obj_ball.name = "huge-eye-ghost-beam";

			obj_ball.AddComponent<Rigidbody>();
			obj_ball.GetComponent<Rigidbody>().useGravity = false;
			obj_ball.GetComponent<MeshRenderer>().enabled = true;
			obj_ball.AddComponent<SphereCollider>();
			obj_ball.AddComponent<CannonBall_Controller>();
			obj_ball.GetComponent<Rigidbody>().mass = 50f;
			// Continuous detection stops a fast beam from passing through thin colliders between
			// physics steps.
			obj_ball.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

			//プレイヤーの方向に飛ばす処理
			float pp_rela_x = obj_pacco.transform.position.x - obj_ball.transform.position.x;
			float pp_rela_y = obj_pacco.transform.position.y - obj_ball.transform.position.y;
			float pp_rela_z = obj_pacco.transform.position.z - obj_ball.transform.position.z;
			// The force scales with the offset to the player, so a player twice as far away gets a
			// push twice as strong.
			obj_ball.GetComponent<Rigidbody>().AddForce(pp_rela_x * 1500f, pp_rela_y * 1500f, pp_rela_z * 1500f);

			beam_flag = 2;
			beam_time = 0f;
			beam_count++;

			GetComponent<AudioSource>().PlayOneShot(se_beam);

			if (beam_count >= 20)
			{
				beam_count = 0;
				beam_time = -5f;
			}
		}
	}

	void OnCollisionEnter(Collision collision){
		// The beam is named "huge-eye-ghost-beam", so the boss's own shots never match "ball" and
		// cause no damage here.
		if (collision.gameObject.name == "ball" && killflag == 0)
		{
			if (Player_Controller.stagestartflag == 1 &&
				Player_Controller.missflag == 0 &&
				Player_Controller.stageclearflag == 0 &&
				Player_Controller.pauseflag == 0 &&
				killflag == 0)
			{
				hp -= 5f;
			}
			Destroy(collision.gameObject);
		}
	}
}

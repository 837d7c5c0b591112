/*
 * Drives a boss that chases or flees the player in phases chosen by its hit count, and handles its
 * HP gauge and death. Update works out a turn rate and velocity into the shared fields addrot and
 * movement, and FixedUpdate pushes them into the Rigidbody. OnCollisionEnter lowers hp and counts
 * hits from objects named "ball". When hp reaches 0, Update hides the boss and its UI, stops the
 * music and sets static flags on BossKilledBlock_Controller and Player_Controller. All of this
 * waits on Player_Controller's static start, clear and pause flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boss1_Controller : MonoBehaviour
{
	float addrot;

	public float speed;
	public float rotspeed;
	float speed2;
	float rotspeed2;

	public Vector2 MinPosition;
	public Vector2 MaxPosition;

	/// <summary>
	/// Static, so other scripts can read it. It is reset in Start and set to 1 on death, and after
	/// that every behaviour block here is skipped.
	/// </summary>
	public static int killflag;

	private Vector3 movement;
	private GameObject pacco;

	float maxhp;
	float hp;
	float hp_f;
	/// <summary>
	/// Picks the phase. Up to 30 hits it chases at base speed, from 31 to 60 it turns away at
	/// triple speed, and above 60 it chases at triple speed.
	/// </summary>
	int hitcount;
	GameObject hp_gauge;
	GameObject hp_gauge_all;
	GameObject hp_name;
	GameObject kill_effect;
	GameObject hugecoppa_body;
	GameObject hugecoppa_face;
	GameObject hugecoppa_hand_l;
	GameObject hugecoppa_hand_r;
	GameObject hugecoppa_leg_l;
	GameObject hugecoppa_leg_r;

	// Use Start
	void Start()
	{
		kill_effect = GameObject.Find("hugecoppa_particle");

		pacco = GameObject.FindGameObjectWithTag("Player");
		killflag = 0;
		addrot = 0f;
		// Animation stays frozen until the stage runs, and then Update sets it to 9.5.
		GetComponent<Animator>().speed = 0f;

		// Each hit removes 5, so it takes 160 hits to kill.
		maxhp = 800f;
		hp = maxhp;
		hp_f = hp / maxhp;
		hitcount = 0;

		speed2 = speed * 3;
		rotspeed2 = rotspeed * 3;

		hp_gauge = GameObject.Find("Boss_HP_Gauge");
		hp_gauge_all = GameObject.Find("Boss_HP_Gauge_All");
		hp_name = GameObject.Find("Text_BossName");

		hugecoppa_body = GameObject.Find("hugecoppa_body");
		hugecoppa_face = GameObject.Find("hugecoppa_face");
		hugecoppa_hand_l = GameObject.Find("hugecoppa_hand_l");
		hugecoppa_hand_r = GameObject.Find("hugecoppa_hand_r");
		hugecoppa_leg_l = GameObject.Find("hugecoppa_leg_l");
		hugecoppa_leg_r = GameObject.Find("hugecoppa_leg_r");
	}

	// Use Update
	void Update()
	{
		if (Player_Controller.stagestartflag == 0 && killflag == 0)
		{
			GetComponent<Animator>().enabled = false;
		}

		if (Player_Controller.stagestartflag == 1 && killflag == 0)
		{
			GetComponent<Animator>().enabled = true;
			GetComponent<Rigidbody>().isKinematic = false;
		}

		if (Player_Controller.stagestartflag == 1 && Player_Controller.stageclearflag == 0 && Player_Controller.pauseflag == 0 && killflag == 0)
		{
			// Atan2 of the x and z offsets gives a heading from -180 to 180 degrees, 0 along +z,
			// matching eulerAngles.y, which runs from 0 to 360. The checks below shift dx by 360
			// so it lies within 180 of the yaw. With yaw 350 and dx -10, 170 > -10, so dx becomes
			// 350 and the error is 0.
			Vector3 pacco_position = pacco.transform.position;

			//ターゲットの方向角度を求める
			float dx = Mathf.Atan2(pacco_position.x - transform.position.x, pacco_position.z - transform.position.z) * Mathf.Rad2Deg;

			//hitcount > 30 : 反対方向に向く
			if (hitcount > 30)
			{ dx = Mathf.Atan2(transform.position.x - pacco_position.x, transform.position.z - pacco_position.z) * Mathf.Rad2Deg; }

			//hitcount > 60 : 向かってくる
			if (hitcount > 60)
			{ dx = Mathf.Atan2(pacco_position.x - transform.position.x, pacco_position.z - transform.position.z) * Mathf.Rad2Deg; }

			// プレイヤーの回転量と方向角度の差の方が180°より大きい場合、プレイヤーの回転量を+360°する
			if (transform.eulerAngles.y - 180 > dx) { dx += 360; }
			// プレイヤーの回転量と方向角度の差の方が-180°より小さい場合、プレイヤーの回転量を-360°する
			if (transform.eulerAngles.y + 180 < dx) { dx -= 360; }

			// The boss turns only when the heading error is larger than rotspeed, and inside that
			// band addrot keeps its last value. The fast branch triples the rate but keeps the
			// same threshold.
			if (hitcount <= 30)
			{
				//ターゲットの方向に素早く回転する
				if (transform.eulerAngles.y - dx > rotspeed)
				{
					addrot = -rotspeed;
				}
				if (transform.eulerAngles.y - dx < -rotspeed)
				{
					addrot = rotspeed;
				}

				//向いている方向に進む
				movement.x = Mathf.Sin(transform.eulerAngles.y / Mathf.Rad2Deg) * speed;
				// Velocity follows the current facing, not the target. Dividing by Rad2Deg
				// converts the yaw to radians, so yaw 90 gives (speed, 0, 0).
				movement.z = Mathf.Cos(transform.eulerAngles.y / Mathf.Rad2Deg) * speed;
			}
			else
			{
				//ターゲットの方向に素早く回転する
				if (transform.eulerAngles.y - dx > rotspeed)
				{
					addrot = -rotspeed2;
				}
				if (transform.eulerAngles.y - dx < -rotspeed)
				{
					addrot = rotspeed2;
				}

				//向いている方向にすばやく進む
				movement.x = Mathf.Sin(transform.eulerAngles.y / Mathf.Rad2Deg) * speed2;
				movement.z = Mathf.Cos(transform.eulerAngles.y / Mathf.Rad2Deg) * speed2;
			}

			//上下左右の移動範囲制限
			Vector3 boss1position = transform.position;
			// The y value of each Vector2 bound limits z.
			if (boss1position.x < MinPosition.x) { boss1position.x = MinPosition.x; }
			if (boss1position.x > MaxPosition.x) { boss1position.x = MaxPosition.x; }
			if (boss1position.z < MinPosition.y) { boss1position.z = MinPosition.y; }
			if (boss1position.z > MaxPosition.y) { boss1position.z = MaxPosition.y; }
			transform.position = boss1position;

			GetComponent<Animator>().speed = 9.5f;

			hp_f = hp / maxhp;

			// Removes pitch and roll picked up from collisions.
			transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);

			// Width is 500 times the hp fraction: hp 400 of 800 gives 250.
			hp_gauge.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, hp_f * 500f);

			kill_effect.transform.position = transform.position;
		}

		//倒した場合(HPが0の時)
		if (hp <= 0f && killflag == 0)
		{
			// Runs once, because killflag is set right after. Turning off the collider and making
			// the body kinematic leaves nothing to hit or move.
			kill_effect.GetComponent<ParticleSystem>().Play();

			killflag = 1;
			hp = 0f;

			hp_name.GetComponent<Text>().enabled = false;
			hp_gauge.GetComponent<RawImage>().enabled = false;
			hp_gauge_all.GetComponent<RawImage>().enabled = false;

			hugecoppa_body.GetComponent<MeshRenderer>().enabled = false;
			hugecoppa_face.GetComponent<MeshRenderer>().enabled = false;
			hugecoppa_hand_l.GetComponent<MeshRenderer>().enabled = false;
			hugecoppa_hand_r.GetComponent<MeshRenderer>().enabled = false;
			hugecoppa_leg_l.GetComponent<MeshRenderer>().enabled = false;
			hugecoppa_leg_r.GetComponent<MeshRenderer>().enabled = false;

			GetComponent<SphereCollider>().enabled = false;
			GetComponent<Rigidbody>().isKinematic = true;
			GetComponent<AudioSource>().enabled = false;

			GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().Stop();

			//ボスを倒した時のブロック落下開始
			BossKilledBlock_Controller.flag = 1;

			//Stop timer
			Player_Controller.timestopflag = 1;

		}

	}

	//Use FixedUpdate
	private void FixedUpdate()
	{
		if (Player_Controller.stagestartflag == 1 && Player_Controller.stageclearflag == 0 && Player_Controller.pauseflag == 0 && killflag == 0)
		{
			// The y velocity is kept, so gravity still acts.
			GetComponent<Rigidbody>().velocity = new Vector3(movement.x, GetComponent<Rigidbody>().velocity.y, movement.z);
			GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, addrot, 0f);
		}
	}
	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.name == "ball" && killflag == 0)
		{
			// Damage counts only while play is live, but the ball is destroyed in every case.
			if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0 && Player_Controller.pauseflag == 0 && killflag == 0)
			{
				hp -= 5f;
				hitcount++;
				// Hit 91 sets the count back to 30. The next hit restarts the fast flee, so the 31
				// to 90 cycle repeats.
				if (hitcount > 90) { hitcount = 30; }
			}

			Destroy(collision.gameObject);
		}
	}

}

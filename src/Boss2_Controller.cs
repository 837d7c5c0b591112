/*
 * Drives a boss whose behaviour phase, movemode, is chosen by its remaining hp fraction. In some
 * phases it chases or flees the player, and in two phases it stands still and fires cannonballs.
 * Update sets the heading, velocity and phase, and adds time to cannon_count while the boss is
 * standing. FixedUpdate applies the velocity through the Rigidbody and spawns a volley of two
 * projectiles from the eye objects each time 0.1 s has built up. OnCollisionEnter lowers hp on
 * hits from objects named "ball". Death handling matches the other bosses and sets the static
 * flags read by BossKilledBlock_Controller and Player_Controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boss2_Controller : MonoBehaviour
{
	float addrot;

	public float speed;
	public float rotspeed;
	float speed2;
	float rotspeed2;
	/// <summary>
	/// Phase by hp fraction: above 0.8 it stays at 0 and chases fast; up to 0.8 it is 1 and flees
	/// at base speed; up to 0.6 it is 2 and stands and fires; up to 0.5 it is 3 and chases fast; up
	/// to 0.2 it is 4 and flees; up to 0.125 it is 5 and fires harder.
	/// </summary>
	int movemode;
	/// <summary>
	/// Seconds built up toward the next volley. It is reset only when a volley fires, so time left
	/// over from phase 2 carries into phase 5.
	/// </summary>
	float cannon_count;
	/// <summary>
	/// Volleys fired so far, capped at 500. Phase 3 resets it so phase 5 gets a fresh allowance.
	/// </summary>
	int cannon_count2;
	float cannon_ballposition_y;

	/// <summary>
	/// Prefab that is copied for each projectile.
	/// </summary>
	public Object ball;

	public AudioClip se_cannon;

	public Vector2 MinPosition;
	public Vector2 MaxPosition;

	public static int killflag;

	private Vector3 movement;
	private GameObject pacco;

	float maxhp;
	float hp;
	float hp_f;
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
	GameObject hugecoppa_eye_l;
	GameObject hugecoppa_eye_r;

	// Use Start
	void Start()
	{
		kill_effect = GameObject.Find("hugecoppa_particle");

		pacco = GameObject.FindGameObjectWithTag("Player");
		killflag = 0;
		addrot = 0f;
		GetComponent<Animator>().speed = 0f;

		// At 5 per hit this takes 240 hits. Phase 2 covers hp 720 down to 600, which is 24 hits.
		maxhp = 1200f;
		hp = maxhp;
		hp_f = hp / maxhp;

		speed2 = speed * 3;
		rotspeed2 = rotspeed * 3;

		movemode = 0;
		hp_gauge = GameObject.Find("Boss_HP_Gauge");
		hp_gauge_all = GameObject.Find("Boss_HP_Gauge_All");
		hp_name = GameObject.Find("Text_BossName");

		hugecoppa_body = GameObject.Find("hugecoppa_body");
		hugecoppa_face = GameObject.Find("hugecoppa_face");
		hugecoppa_hand_l = GameObject.Find("hugecoppa_hand_l");
		hugecoppa_hand_r = GameObject.Find("hugecoppa_hand_r");
		hugecoppa_leg_l = GameObject.Find("hugecoppa_leg_l");
		hugecoppa_leg_r = GameObject.Find("hugecoppa_leg_r");

		hugecoppa_eye_l = GameObject.Find("hugecoppa_eye_l");
		hugecoppa_eye_r = GameObject.Find("hugecoppa_eye_r");

		cannon_ballposition_y = 0f;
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
			// The heading here is derived and wrapped as in Boss1_Controller. Modes 1 and 4 aim
			// directly away from the player.
			Vector3 pacco_position = pacco.transform.position;

			//ターゲットの方向角度を求める
			float dx = Mathf.Atan2(pacco_position.x - transform.position.x, pacco_position.z - transform.position.z) * Mathf.Rad2Deg;

			//movemode == 1 or 4 : 反対方向に向く
			if (movemode == 1 || movemode == 4)
			{
				dx = Mathf.Atan2(transform.position.x - pacco_position.x, transform.position.z - pacco_position.z) * Mathf.Rad2Deg;
			}
			//movemode == 0, 2, 3, 5 : 向かってくる
			else if (movemode == 0 || movemode == 2 || movemode == 3 || movemode == 5)
			{
				dx = Mathf.Atan2(pacco_position.x - transform.position.x, pacco_position.z - transform.position.z) * Mathf.Rad2Deg;
			}

			// プレイヤーの回転量と方向角度の差の方が180°より大きい場合、プレイヤーの回転量を+360°する
			if (transform.eulerAngles.y - 180 > dx) { dx += 360; }
			// プレイヤーの回転量と方向角度の差の方が-180°より小さい場合、プレイヤーの回転量を-360°する
			if (transform.eulerAngles.y + 180 < dx) { dx -= 360; }

			// Mode 1 also runs through the chain below, but it matches no later branch there, so
			// only this block applies to it.
			if (movemode == 1)
			{
				//ターゲットの方向に素早く回転する
				if (transform.eulerAngles.y - dx > rotspeed) { addrot = -rotspeed; }
				if (transform.eulerAngles.y - dx < -rotspeed) { addrot = rotspeed; }

				//向いている方向に進む
				movement.x = Mathf.Sin(transform.eulerAngles.y / Mathf.Rad2Deg) * speed;
				movement.z = Mathf.Cos(transform.eulerAngles.y / Mathf.Rad2Deg) * speed;
			}
			if (movemode == 4)
			{
				//ターゲットの方向に素早く回転する
				if (transform.eulerAngles.y - dx > rotspeed) { addrot = -rotspeed; }
				if (transform.eulerAngles.y - dx < -rotspeed) { addrot = rotspeed; }

				//向いている方向に進む
				movement.x = Mathf.Sin(transform.eulerAngles.y / Mathf.Rad2Deg) * speed;
				movement.z = Mathf.Cos(transform.eulerAngles.y / Mathf.Rad2Deg) * speed;
			}
			else if (movemode == 0 || movemode == 3)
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

				//向いている方向に進む
				movement.x = Mathf.Sin(transform.eulerAngles.y / Mathf.Rad2Deg) * speed2;
				movement.z = Mathf.Cos(transform.eulerAngles.y / Mathf.Rad2Deg) * speed2;
			}
			else if (movemode == 2 || movemode == 5)
			{
				//ターゲットの方向に素早く回転する
				if (transform.eulerAngles.y - dx > rotspeed) { addrot = -rotspeed2; }
				if (transform.eulerAngles.y - dx < -rotspeed) { addrot = rotspeed2; }

				//その場で止まって撃つ
				movement = Vector3.zero;

				cannon_count += Time.deltaTime;
			}

			//上下左右の移動範囲制限
			Vector3 boss1position = transform.position;
			if (boss1position.x < MinPosition.x) { boss1position.x = MinPosition.x; }
			if (boss1position.x > MaxPosition.x) { boss1position.x = MaxPosition.x; }
			if (boss1position.z < MinPosition.y) { boss1position.z = MinPosition.y; }
			if (boss1position.z > MaxPosition.y) { boss1position.z = MaxPosition.y; }
			transform.position = boss1position;

			GetComponent<Animator>().speed = 9.5f;

			hp_f = hp / maxhp;

			transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);

			hp_gauge.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, hp_f * 500f);

			kill_effect.transform.position = transform.position;

			// The phase is chosen after this frame's movement has been set, so a change takes
			// effect on the next frame. At exactly 0 hp no branch matches, and the death block
			// below takes over.
			if ((0.6f < hp_f && hp_f <= 0.8f)) { movemode = 1; }
			else if ((0.5f < hp_f && hp_f <= 0.6f)) { movemode = 2; }
			else if ((0.2f < hp_f && hp_f <= 0.5f))
			{
				// Refills the volley count for phase 5.
				movemode = 3; if (cannon_count2 != 0) { cannon_count2 = 0; }
			}
			else if ((0.125f < hp_f && hp_f <= 0.2f)) { movemode = 4; }
			else if ((0f < hp_f && hp_f <= 0.125f)) { movemode = 5; }
		}

		//倒した場合(HPが0の時)
		if (hp <= 0f && killflag == 0)
		{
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
			// The y velocity is kept, so gravity still acts on the boss.
			GetComponent<Rigidbody>().velocity = new Vector3(movement.x, GetComponent<Rigidbody>().velocity.y, movement.z);
			GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, addrot, 0f);

			if (movemode == 2 || movemode == 5)
			{
				// Fires at most one volley per physics step, once 0.1 s has built up and fewer
				// than 500 volleys have been fired.
				if (cannon_count >= 0.1f && cannon_count2 < 500)
				{
					if (movemode == 2)
					{
						// The integer count is used as radians, so the vertical offset jumps
						// around irregularly from volley to volley. Count 0 gives 0, so the y
						// force is -4000. Count 1 gives about 3366, so the y force is about -634.
						cannon_ballposition_y = Mathf.Sin(cannon_count2) * 4000f;
					}
					else if (movemode == 5)
					{
						cannon_ballposition_y = Mathf.Sin(cannon_count2) * 8000f;
					}

					//ボスの砲台から砲弾を打つ
					//cannon ball1
					GameObject obj_ball3 = (GameObject)Instantiate(ball, hugecoppa_eye_l.transform, false);
					obj_ball3.name = "ball2";
					// Any name other than "ball" keeps these shots from hurting this boss in
					// OnCollisionEnter.
					obj_ball3.tag = "ball2";
					obj_ball3.AddComponent<Rigidbody>();
					obj_ball3.GetComponent<MeshRenderer>().enabled = true;
					obj_ball3.AddComponent<SphereCollider>();
					obj_ball3.AddComponent<CannonBall_Controller>();
					obj_ball3.GetComponent<Rigidbody>().mass = 50f;
					// With gravity off, the shot's path comes only from the AddForce below and
					// from collisions.
					obj_ball3.GetComponent<Rigidbody>().useGravity = false;
					if (movemode == 2)
					{
						// A single force applied in one physics step. Phase 5 doubles both the
						// horizontal and vertical ranges.
						obj_ball3.GetComponent<Rigidbody>().AddForce(
							Mathf.Sin(obj_ball3.transform.eulerAngles.y / Mathf.Rad2Deg) * 50000f,
							-4000f + cannon_ballposition_y,
							Mathf.Cos(obj_ball3.transform.eulerAngles.y / Mathf.Rad2Deg) * 50000f
						);
					}
					else if (movemode == 5)
					{
						obj_ball3.GetComponent<Rigidbody>().AddForce(
							Mathf.Sin(obj_ball3.transform.eulerAngles.y / Mathf.Rad2Deg) * 100000f,
							-8000f + cannon_ballposition_y,
							Mathf.Cos(obj_ball3.transform.eulerAngles.y / Mathf.Rad2Deg) * 100000f
						);
					}

					//ボスの砲台から砲弾を打つ
					//cannon ball2
					GameObject obj_ball4 = (GameObject)Instantiate(ball, hugecoppa_eye_r.transform, false);
					obj_ball4.name = "ball2";
					obj_ball4.tag = "ball2";
					obj_ball4.AddComponent<Rigidbody>();
					obj_ball4.GetComponent<MeshRenderer>().enabled = true;
					obj_ball4.AddComponent<SphereCollider>();
					obj_ball4.AddComponent<CannonBall_Controller>();
					obj_ball4.GetComponent<Rigidbody>().mass = 50f;
					obj_ball4.GetComponent<Rigidbody>().useGravity = false;
					if (movemode == 2)
					{
						obj_ball4.GetComponent<Rigidbody>().AddForce(
							Mathf.Sin(obj_ball4.transform.eulerAngles.y / Mathf.Rad2Deg) * 50000f,
							-4000f + cannon_ballposition_y,
							Mathf.Cos(obj_ball4.transform.eulerAngles.y / Mathf.Rad2Deg) * 50000f
						);
					}
					else if (movemode == 5)
					{
						obj_ball4.GetComponent<Rigidbody>().AddForce(
							Mathf.Sin(obj_ball4.transform.eulerAngles.y / Mathf.Rad2Deg) * 100000f,
							-8000f + cannon_ballposition_y,
							Mathf.Cos(obj_ball4.transform.eulerAngles.y / Mathf.Rad2Deg) * 100000f
						);
					}

					cannon_count = 0f;
					// The one-shot sound plays at twice its normal volume.
					GetComponent<AudioSource>().PlayOneShot(se_cannon, 2f);
					cannon_count2++;
				}
			}

		}
	}
	void OnCollisionEnter(Collision collision)
	{
		// Only objects named "ball" do damage. The boss's own "ball2" shots never match.
		if (collision.gameObject.name == "ball" && killflag == 0)
		{
			// Damage applies only while play is live, but the ball is destroyed in every case.
			if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0 && Player_Controller.pauseflag == 0 && killflag == 0)
			{
				hp -= 5f;
			}

			Destroy(collision.gameObject);
		}
	}
}

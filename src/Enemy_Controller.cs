/*
 * Drives a chasing enemy in one of two modes chosen by autorunflag. With 0, Update waits on the
 * static start, clear and pause flags of Player_Controller and PlayerRemake_Controller. It then
 * steers toward the object tagged Player each frame, picks a movement and yaw rate, updates the
 * wall-jump flags and clamps the position, and FixedUpdate applies these to the Rigidbody. With 1,
 * it only enables physics before the start. Stage clear or a hit by an object named ball defeats
 * it once, swapping face, tag and physics material.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class Enemy_Controller : MonoBehaviour
{
	GameObject pacco;						//パックマン格納用
	GameObject enemy_forward_obj;			//上を走っているか判断するための、レイキャスト用オブジェクト
	public PhysicMaterial killphysic;		//倒されたときの物理マテリアル
	Transform enemy_face;					//ゲームオブジェクトの子の、顔データ格納用
	public Material killedface;				//倒されたときの顔

	public int autorunflag;					//オート走行を実行するか否か
	public Vector2 MinPosition;				//座標を制限する
	public Vector2 MaxPosition;

	/// <summary>
	/// Written in Update and read in FixedUpdate; when the player is within 0.5 it is not
	/// recomputed, so the last value keeps being applied.
	/// </summary>
	private Vector3 movement;
	/// <summary>
	/// Yaw rate applied as angular velocity in FixedUpdate; it only changes when the heading is off
	/// by more than rotspeed, otherwise it keeps its last value.
	/// </summary>
	private float addrot;
	public float speed;						// 移動の速さ。
	private readonly float spherescale = 0.66f;				// 衝突判定用SphereのScale。Animatorも参照する。
	public float rotspeed;

	bool forwardhit;						//レイキャストが何かにあたったときに格納する
	/// <summary>
	/// 0 lets FixedUpdate jump when forwardhit is true; 1 blocks that until Update finds contact
	/// again.
	/// </summary>
	int jumpflag;							//壁越えジャンプを実行するか否か

	//制作時の雑な設定
	int killflag;							//倒されているか否か
	/// <summary>
	/// 0 before the start, 1 once the animator is off and waiting, 2 after the start has enabled
	/// physics; ChangeNumberBlockSwitch_Controller also sets it to 1.
	/// </summary>
	public int moveflag;					//移動するか否か

	float balloonjumpcount;					//風船に掴まっているときの上昇ジャンプ処理のカウント
	public int balloonflag;					//風船に掴まっているとき有効になるフラグ

    // Use this for initialization
    void Start()
    {
		pacco = GameObject.FindGameObjectWithTag("Player");
		// Needs a child named coppa_forward; the line from the centre to it is the wall sensor.
		enemy_forward_obj = transform.Find("coppa_forward").gameObject;
		jumpflag = 0;
		killflag = 0;
		addrot = 0;
		balloonjumpcount = 0;

		enemy_face = transform.GetChild(1);
		//アニメーターの終了
		GetComponent<Animator>().speed = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
		// Autorun=0の場合、
		// 1. スタートしたら近づいていく
		// 2. 壁を跳ぶ
		// Autorun=1の場合
		// 1. 最初から動く

		// オートランがオフの場合
		if (autorunflag == 0)
		{
			// スタート前でない場合
			if (Player_Controller.stagestartflag == 0 || PlayerRemake_Controller.stagestartflag == 0)
			{
				if (killflag == 0 && moveflag == 0)
				{
					// アニメーション停止
					GetComponent<Animator>().enabled = false;

					moveflag = 1;
				}
			}

			// スタート時
			if (Player_Controller.stagestartflag == 1 || PlayerRemake_Controller.stagestartflag == 1)
			{
				if (killflag == 0 && moveflag == 1)
				{
					// アニメーションオン
					GetComponent<Animator>().enabled = true;
					//物理挙動を出現させる
					GetComponent<Rigidbody>().isKinematic = false;

					moveflag = 2;
				}
			}

			// 再スタート時
			if (Player_Controller.stagestartflag == 1 || PlayerRemake_Controller.stagestartflag == 1)
			{
				// クリア前または一時停止中以外は移動する
				if ((Player_Controller.stageclearflag == 0 && PlayerRemake_Controller.stageclearflag == 0) && (Player_Controller.pauseflag == 0 && PlayerRemake_Controller.pauseflag == 0))
				{
					// 倒されていない時のフレーム更新時の処理
					if (killflag == 0)
					{
						// パックマンの現在座標を格納
						Vector3 pacco_pos = pacco.transform.position;

						// パックマンと自身のx座標、z座標を使って
						// arctanで角度を出す → 差分を出す
						// ratで出した角度を0～180の間に入れるため、-360か+360
						float angle = Mathf.Atan2(pacco_pos.x - transform.position.x, pacco_pos.z - transform.position.z) * Mathf.Rad2Deg;

						// Shifts the target angle to within 180 degrees of the current heading so
						// the turn takes the short way: heading 350 and angle -10 give 350 - 180 =
						// 170 > -10, so angle becomes 350 and no turn is needed.
						if (transform.eulerAngles.y - 180 > angle)
						{
							angle += 360;
						}
						if (transform.eulerAngles.y + 180 < angle)
						{
							angle -= 360;
						}

						// A heading above the target by more than rotspeed turns negative, one
						// below it by more turns positive.
						if (transform.eulerAngles.y - angle > rotspeed)
						{
							addrot = -rotspeed;
						}
						if (transform.eulerAngles.y - angle < -rotspeed)
						{
							addrot = rotspeed;
						}

						//敵が動いていなければ物理暴走しないように、動きを作る
						//パックマンが近づきすぎていなければ動く
						float position_x = transform.position.x - pacco_pos.x;
						float position_z = transform.position.z - pacco_pos.z;
						// Horizontal distance only: an offset of (0.3, 0.4) gives 0.5, which is
						// not above 0.5, so movement stays as it was.
						float pos = Mathf.Sqrt(position_x * position_x + position_z * position_z);
						if (pos > 0.5f)
						{
							// Moves along the current facing; dividing by Rad2Deg turns degrees
							// into radians, so heading 90 gives (speed, 0).
							movement.x = Mathf.Sin(transform.eulerAngles.y / Mathf.Rad2Deg) * speed;
							movement.z = Mathf.Cos(transform.eulerAngles.y / Mathf.Rad2Deg) * speed;
						}

						// 壁を越えるジャンプ判定更新
						forwardhit = Physics.Linecast(transform.position, enemy_forward_obj.transform.position);
						// Net effect of these two checks in one frame: a wall hit ends with
						// jumpflag 0 if the sphere overlaps any collider other than this object,
						// and with 1 if not.
						if (forwardhit && jumpflag == 0)
						{
							jumpflag = 1;
						}
						// 壁を越えた後、床についたらジャンプ可能
						if (jumpflag == 1 && forwardhit && Physics.OverlapSphere(transform.position, spherescale).Any(c => c.gameObject != gameObject))
						{
							jumpflag = 0;
						}

						// 座標を取得して、画面外に移動したらおさえる
						Vector3 eposition = transform.position;
						if (eposition.x < MinPosition.x)
						{
							eposition.x = MinPosition.x;
						}
						if (eposition.x > MaxPosition.x)
						{
							eposition.x = MaxPosition.x;
						}
						if (eposition.z < MinPosition.y)
						{
							eposition.z = MinPosition.y;
						}
						if (eposition.z > MaxPosition.y)
						{
							eposition.z = MaxPosition.y;
						}
						// The fixed world limits run after the inspector bounds, so they win if
						// the two disagree.
						if (eposition.x < -5000.0f)
						{
							eposition.x = -5000.0f;
						}
						if (eposition.x > 5000.0f)
						{
							eposition.x = 5000.0f;
						}
						if (eposition.y < -500.0f)
						{
							eposition.y = -500.0f;
						}
						if (eposition.y > 10000.0f)
						{
							eposition.y = 10000.0f;
						}
						if (eposition.z < -5000.0f)
						{
							eposition.z = -5000.0f;
						}
						if (eposition.z > 5000.0f)
						{
							eposition.z = 5000.0f;
						}
						transform.position = eposition;

						// 走るアニメーション更新
						GetComponent<Animator>().speed = 9.5f;

						// 顔が浮かないように調整
						transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
					}
				}
			}

			// クリア時
			if (Player_Controller.stageclearflag == 1 || PlayerRemake_Controller.stageclearflag == 1)
			{
				if (killflag == 0)
				{
					// 倒されて吹き飛ばされているので、自機とは当たり判定しない
					gameObject.tag = "enemy_defeated";
					// killflag 1 marks defeat by stage clear and 2 defeat by the ball; every
					// movement branch needs 0, so either one stops the chase.
					killflag = 1;

					// 顔を倒されたバージョンに変更
					enemy_face.GetComponent<MeshRenderer>().material = killedface;
					//横回転を固定解除
					GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
					//落下中に動きが早くならないように調整
					GetComponent<SphereCollider>().material = killphysic;
				}
			}
		}
		// オートランがオンの場合
		else if (autorunflag == 1)
		{
			// スタート前でない場合
			if (Player_Controller.stagestartflag == 0 || PlayerRemake_Controller.stagestartflag == 0)
			{
				// Enemy(オートランオン)は最初から動く
				if (killflag == 0)
				{
					// 物理挙動を出現させる非作動状態なら出現
					GetComponent<Animator>().enabled = true;
					GetComponent<Rigidbody>().isKinematic = false;
				}
			}

			// クリア後
			if (Player_Controller.stageclearflag == 1 || PlayerRemake_Controller.stageclearflag == 1)
			{
				if (killflag == 0)
				{
					// 倒されて吹き飛ばされているので、自機とは当たり判定しない
					gameObject.tag = "enemy_defeated";
					killflag = 1;

					enemy_face.GetComponent<MeshRenderer>().material = killedface;
					GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
					GetComponent<SphereCollider>().material = killphysic;

					//オートランクラスの無効化
					GetComponent<NavMeshAgent_Controller>().enabled = false;
					GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
				}
			}
		}
    }

	/// <summary>
	/// Only the autorunflag 0 mode moves the body here, using the values Update left in movement,
	/// addrot, forwardhit and jumpflag.
	/// </summary>
	void FixedUpdate()
	{
		//オートランオフ
		if (autorunflag == 0)
		{
			//スタート前でない場合
			if (Player_Controller.stagestartflag == 1 || PlayerRemake_Controller.stagestartflag == 1)
			{
				//クリア前かつポーズ中以外
				if ((Player_Controller.stageclearflag == 0 && PlayerRemake_Controller.stageclearflag == 0) && (Player_Controller.pauseflag == 0 && PlayerRemake_Controller.pauseflag == 0))
				{
					//倒されていない
					if (killflag == 0)
					{
						//物理演算から求めた速度をゲームオブジェクトに割り当てる
						GetComponent<Rigidbody>().velocity = new Vector3(movement.x, GetComponent<Rigidbody>().velocity.y, movement.z);
						GetComponent<Rigidbody>().angularVelocity = new Vector3(0, addrot, 0);

						//風船オフ
						if (balloonflag == 0)
						{
							//壁に着いて壁越えジャンプが有効になっている間に妨害にあっていなければジャンプ
							if (forwardhit && jumpflag == 0 && Player_Controller.missflag == 0)
							{
								// VelocityChange adds 8 to vertical speed regardless of mass, and
								// jumpflag 1 then blocks another jump until Update resets it.
								GetComponent<Rigidbody>().AddForce(0.0f, 8.0f, 0.0f, ForceMode.VelocityChange);
								jumpflag = 1;
							}
						}
						//風船オン
						else
						{
							//壁越えジャンプは無くす
							//ゲームオブジェクトのy座標がパックマンよりも下にあるとき、0.5秒の時間経過を取る
							//相手が移動し続けた場合などに追い付くまでにかかる時間を多めに取る
							balloonjumpcount += Time.deltaTime;

							//オブジェクトがパックマンより下に居る
							//0.5秒経過
							if ((transform.position.y < pacco.transform.position.y) && (balloonjumpcount > 0.5f))
							{
								//下にいたら押しっぱなしの影響で引っ掛かったときなどに上がったり止まったりする
								//引っ掛かったらまたジャンプするのでそこだけカバーすればOK
								if (Player_Controller.missflag == 0)
								{
									// balloonjumpcount is only reset when this check passes, so it
									// keeps growing while the enemy is at or above the player, and
									// the first frame it falls below brings an immediate push.
									GetComponent<Rigidbody>().velocity += new Vector3(0.0f, 7.0f, 0.0f);
									jumpflag = 1;
								}

								//上昇速度を制限する
								Vector3 et_vec3 = GetComponent<Rigidbody>().velocity;
								// Caps the upward speed at 7 so repeated balloon pushes cannot
								// pile up; the push above is added to velocity at once, so the cap
								// sees it.
								if (et_vec3.y > 7.0f)
								{
									et_vec3.y = 7.0f;
								}
								GetComponent<Rigidbody>().velocity = et_vec3;

								//カウント制御分をリセットする
								balloonjumpcount = 0.0f;
							}
						}
					}
				}
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		//玉と接触したら倒される
		if (other.gameObject.name == "ball")
		{
			// The killflag check makes the defeat happen once; a later ball is neither handled nor
			// destroyed.
			if (killflag == 0)
			{
				gameObject.tag = "enemy_defeated";
				killflag = 2;

				enemy_face.GetComponent<MeshRenderer>().material = killedface;
				
				//オートランオフの場合はここの処理を行う
				if (autorunflag == 0)
				{
					GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
					GetComponent<SphereCollider>().material = killphysic;
				}
				else if (autorunflag == 1)
				{
					GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
					GetComponent<SphereCollider>().material = killphysic;
					GetComponent<NavMeshAgent_Controller>().enabled = false;
					GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
				}

				//敵をぶつけてもすぐに落ちないようにする
				GetComponent<Rigidbody>().velocity = new Vector3(0.0f, 0.0f, 0.0f);

				//玉は消える
				Destroy(other.gameObject);
			}
		}
	}
}

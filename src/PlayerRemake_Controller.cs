/*
 * Runs one timed stage in which a rigidbody player collects every cake: Update turns keys into a
 * speed and turn value, counts down a timer kept in 60ths of a second and steps the start, clear
 * and miss sequences, FixedUpdate turns speed and turn into forces, and LateUpdate places the
 * camera. The stage phase is held in the static flags stagestartflag, stageclearflag, missflag and
 * pauseflag, and movement, collisions and the timer act only while the player is alive, the start
 * delay is over, the stage is not cleared and the game is not paused. Cakes are counted from the
 * tagged objects still active, and collecting all of them clears the stage. Damage down to zero
 * life, a fall below y -5 or the timer running out go through Miss, and both end states hand off
 * to Fade_Controller for a scene change. GameInit has to run first because it caches the UI
 * objects the other methods write to.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerRemake_Controller : MonoBehaviour
{
	//各種オブジェクト用
	private GameObject camera_obj;
	private GameObject timetext_obj;
	private GameObject stageno_obj;
	private GameObject caketext_obj;
	private GameObject keytext_obj;
	private GameObject stagecleartext_obj;
	private GameObject misstext_obj;
	private GameObject titletext_obj;
	private GameObject retry_obj;
	private GameObject life_obj;
	private GameObject pause_obj;
	private GameObject pausecontrol_obj;
	private GameObject timefewtext_obj;
	private Transform pacco_face;
	public Material missface;
	public PhysicMaterial missphysic;

	//プレイヤー制御用
	private Vector3 now_rotation;
	private Vector3 add_rotation;
	private float nowspeed;
	private bool backcameraflag;
	private int cameramode;
	private int timefewflag;
	private int jumpflag;
	private int cake_num;
	/// <summary>
	/// Static, so it keeps its value across scene loads until GameInit sets it to zero; CollisionT
	/// recomputes it from the remaining active cakes instead of adding one.
	/// </summary>
	private static int cake_count;
	private int keynum;
	private int nowlife;
	private float damagecount;

	//ステージクリアー
	public static int stageclearflag;
	private float stageclearflagcount;

	//ステージミス
	public static int missflag;
	private float missflagcount;

	//ステージスタート
	public static int stagestartflag;
	private float stagestartflagcount;

	//制限時間
	public float stagetime_f;//ステージを遊ぶ時間

	public int stageid;
	public static int cakeid;
	/// <summary>
	/// 0 playing, 1 paused, 2 leaving for the title screen, after which Tab no longer toggles it.
	/// </summary>
	public static int pauseflag;

    //ステージの形用
    public Mesh Cake1;
    public Mesh Cake2;
    public Mesh Cake3;

    public Material Cake1_Mat;
    public Material Cake2_Mat;
    public Material Cake3_Mat;

	//プレイヤーの足場検出用
	readonly float spherescale = 0.7f;

	//プレイヤー効果音用
	public AudioClip se_item;
	public AudioClip se_finish;
	public AudioClip se_jump;
	public AudioClip se_damage;
	public AudioClip se_fall;
	public AudioClip se_timeout;
	public AudioClip se_key;
	public AudioClip se_keyblock;

	// Start is called before the first frame update
	void Start()
	{
		//初期化
		GameInit();
	}

	// Update is called once per frame
	void Update()
	{
		//プレイヤー制御
		PlayerControl();
		//タイマー制御
		TimerProcess();
		//その他制御
		OtherProcess();
	}

	//固定更新毎
	void FixedUpdate()
	{
		//プレイヤー移動
		PlayerMove();
	}

	//更新が終わったとき
	void LateUpdate()
	{
		//カメラワーク
		CameraProcess();
	}

	//初期化
	void GameInit()
	{
		//各オブジェクトを検出
		camera_obj = GameObject.Find("Main Camera");
		caketext_obj = GameObject.Find("Text_Cake");
		timetext_obj = GameObject.Find("Text_Time");
		keytext_obj = GameObject.Find("Text_Key");
		stagecleartext_obj = GameObject.Find("Text_StageClear");
		stageno_obj = GameObject.Find("Text_Stage");
		misstext_obj = GameObject.Find("Text_Miss");
		titletext_obj = GameObject.Find("Text_StageTitle");
		retry_obj = GameObject.Find("Text_Retry");
		pause_obj = GameObject.Find("Text_Pause");
		pausecontrol_obj = GameObject.Find("Text_PauseControl");
		timefewtext_obj = GameObject.Find("Text_TimeFew");
		life_obj = GameObject.Find("RawImage_Life");
		// Miss swaps this child's MeshRenderer material to missface, so index 1 has to be the face
		// object.
		pacco_face = transform.GetChild(1);

		//Uiの設定
		stageno_obj.GetComponent<Text>().text = Language_Controller.msd_stage + "R" + stageid.ToString("D");
		stagecleartext_obj.GetComponent<Text>().text = Language_Controller.msd_stageclear;
		// Titles are indexed from zero, so stage 1 reads element 0; a stageid of 0 or below leaves
		// the title text unchanged.
		if (stageid >= 1)
		{
			titletext_obj.GetComponent<Text>().text = Language_Controller.msd_remakestagetitle[stageid - 1];
		}
		timefewtext_obj.GetComponent<Text>().text = Language_Controller.msd_timelimitfew;

		//初期説明文の設定
		if (keytext_obj != null)
		{
			keytext_obj.GetComponent<Text>().text = Language_Controller.msd_key + keynum.ToString("D");
		}
		retry_obj.GetComponent<Text>().text = Language_Controller.msd_stageselectback;

		pause_obj.GetComponent<Text>().text = Language_Controller.msd_pause;
		pausecontrol_obj.GetComponent<Text>().text = Language_Controller.msd_pause_control;

		//回収するケーキの総数
		GameObject[] tmpobjchk = GameObject.FindGameObjectsWithTag("cake");
		// Only active tagged objects are found, so this total is fixed at load and later serves as
		// the base for the collected count.
		cake_num = tmpobjchk.Length;

        for (int count = 0; count < cake_num; count++)
        {
            // Player_Controller.cakeid picks the skin: 0 or below gives Cake1, 1 gives Cake2 and 2
            // or above gives Cake3, so every value maps to one of the three.
            if (Player_Controller.cakeid <= 0)
            {
                tmpobjchk[count].GetComponent<MeshFilter>().mesh = Cake1;
                tmpobjchk[count].GetComponent<MeshRenderer>().material = Cake1_Mat;
            }
            else if (Player_Controller.cakeid == 1)
            {
                tmpobjchk[count].GetComponent<MeshFilter>().mesh = Cake2;
                tmpobjchk[count].GetComponent<MeshRenderer>().material = Cake2_Mat;
            }
            else if (Player_Controller.cakeid >= 2)
            {
                tmpobjchk[count].GetComponent<MeshFilter>().mesh = Cake3;
                tmpobjchk[count].GetComponent<MeshRenderer>().material = Cake3_Mat;
            }

        }

        //フラグ設定
        stagestartflag = 0;
		stagestartflagcount = 0;
		stageclearflag = 0;
		stageclearflagcount = 0;
		// Both this class's and Player_Controller's static flags are zeroed, so both sets start
		// the stage in the same state.
		Player_Controller.missflag = 0;
		Player_Controller.stagestartflag = 0;
		Player_Controller.stageclearflag = 0;
		Player_Controller.pauseflag = 0;
		missflag = 0;
		missflagcount = 0;
		keynum = 0;
		jumpflag = 0;
		backcameraflag = false;
		cameramode = 0;
		pauseflag = 0;

		//動く床からもらう力
		MoveObject_Controller.MoveSpeed3 = Vector3.zero;
		MoveObject2_Controller.MoveSpeed3 = Vector3.zero;

		//動きは最初止まっている
		GetComponent<Animator>().enabled = false;

		//制限時間の設定
		stagetime_f *= 60;
		// Time is counted in 60ths of a second; the extra 59 ticks make the display round up, so a
		// 2-minute stage (7200+59=7259) shows 02:00 for its first second, not 01:59 at once.
		stagetime_f += 59;
		// Display shows minutes:seconds, since 3600 ticks are one minute and 60 ticks one second;
		// e.g. 7259 shows 02:00.
		int min = (int)stagetime_f / 3600;
		int sec = ((int)stagetime_f / 60) % 60;
		timetext_obj.GetComponent<Text>().text = Language_Controller.msd_time + min.ToString("D2") + ":" + sec.ToString("D2");

		timefewflag = 0;

		//BGMの変更
		if (stagetime_f <= (30 * 60))
		{
			if (timefewflag == 0)
			{
				timefewflag = 1;

				GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().pitch = 1.25f;
			}
		}

		//回収したケーキの初期化
		cake_count = 0;
		caketext_obj.GetComponent<Text>().text = Language_Controller.msd_cake + cake_count.ToString("D") + "/" + cake_num.ToString("D");

		//プレイヤーライフの初期化
		nowlife = 3;
		Rect tmprect = life_obj.GetComponent<RawImage>().uvRect;
		// Shifts the UV rect a quarter per life: 3 lives give x 0.75 and 0 lives give x 0.
		tmprect.x = nowlife / 4.0f;
		life_obj.GetComponent<RawImage>().uvRect = tmprect;
		// Zero means the player can take damage.
		damagecount = 0;
	}

	//物体と衝突したとき
	void Collision(Collision collision)
	{
		//パケ停止中は当たり判定なし
		if (missflag == 0 && stagestartflag == 1 && stageclearflag == 0 && pauseflag == 0)
		{
			//物体のTagがenemy or enemy2だった時の処理
			if (collision.gameObject.CompareTag("enemy") || collision.gameObject.CompareTag("enemy2"))
			{
				// Collision runs on enter, stay and exit, so an enemy being touched keeps calling
				// Damage; damagecount limits the loss to one life per second.
				Damage();
			}

			//物体のTagがkeyの時の処理
			if (collision.gameObject.CompareTag("key"))
			{
				keynum++;

				Destroy(collision.gameObject);

				if (keytext_obj != null)
				{
					keytext_obj.GetComponent<Text>().text = Language_Controller.msd_key + keynum.ToString("D");
				}

				GetComponent<AudioSource>().PlayOneShot(se_key);
			}

			//物体のTagがkeyblockで、現在の鍵数が1以上だった時の処理
			if (collision.gameObject.CompareTag("keyblock") && keynum >= 1)
			{
				// With no key held the block is left where it is and the count does not change.
				keynum--;
				Destroy(collision.gameObject);

				if (keytext_obj != null)
				{
					keytext_obj.GetComponent<Text>().text = Language_Controller.msd_key + keynum.ToString("D");
				}

				GetComponent<AudioSource>().PlayOneShot(se_keyblock);
			}

		}

	}

	/// <summary>
	/// Trigger counterpart of Collision with the same play-state gate: cakes and hearts are taken
	/// by deactivating them, and beams deal damage.
	/// </summary>
	void CollisionT(Collider other)
	{
		if (missflag == 0 && stagestartflag == 1 && stageclearflag == 0 && pauseflag == 0)
		{
			if (other.gameObject.CompareTag("cake"))
			{
				other.gameObject.SetActive(false);

				//ケーキを一つ回収
				cake_count = 0;

				// Collected = total minus still-active cakes, e.g. 5 total with 3 active gives 2.
				// The cake was just deactivated, so repeated stay or exit calls for it cannot
				// count it twice.
				cake_count = GameObject.FindGameObjectsWithTag("cake").Length;
				cake_count = -cake_count + cake_num;

				caketext_obj.GetComponent<Text>().text = Language_Controller.msd_cake + cake_count.ToString("D") + "/" + cake_num.ToString("D");

				GetComponent<AudioSource>().PlayOneShot(se_item);
			}

			// Hearts are matched by object name rather than tag, and they refill life to 3
			// whatever it was.
			if (other.gameObject.name == "heart")
			{
				other.gameObject.SetActive(false);

				//プレイヤーライフを回復させる
				nowlife = 3;
				Rect tmprect = life_obj.GetComponent<RawImage>().uvRect;
				tmprect.x = nowlife / 4.0f;
				life_obj.GetComponent<RawImage>().uvRect = tmprect;

				GetComponent<AudioSource>().PlayOneShot(se_item);
			}

			if (other.gameObject.CompareTag("beam"))
			{
				Damage();
			}
		}

	}

	//他のオブジェクトと衝突しなくなったときに実行される
	void OnCollisionExit(Collision collision)
	{
		//衝突時の処理
		Collision(collision);
	}

	//他のオブジェクトと衝突し続けている間に実行される。
	void OnCollisionStay(Collision collision)
	{
		//衝突時の処理
		Collision(collision);
	}

	//他のオブジェクトと衝突したときに実行される
	void OnCollisionEnter(Collision collision)
	{
		//衝突時の処理
		Collision(collision);

	}


	//他のオブジェクトと衝突しなくなったときに実行される
	void OnTriggerExit(Collider other)
	{
		//衝突時の処理
		CollisionT(other);
	}

	//他のオブジェクトと衝突し続けている間に実行される。
	void OnTriggerStay(Collider other)
	{
		//衝突時の処理
		CollisionT(other);
	}

	//他のオブジェクトと衝突したときに実行される
	void OnTriggerEnter(Collider other)
	{
		//衝突時の処理
		CollisionT(other);

	}

	//プレイヤー制御
	void PlayerControl()
	{
		//品質変更
		if (Input.GetKey(KeyCode.Q) && Input.GetKey(KeyCode.Alpha1))
		{
			// Checked every frame in any state; Q is also the key that leaves for the title while
			// paused.
			QualitySettings.SetQualityLevel(0, true);
		}
		if (Input.GetKey(KeyCode.Q) && Input.GetKey(KeyCode.Alpha2))
		{
			QualitySettings.SetQualityLevel(1, true);
		}
		if (Input.GetKey(KeyCode.Q) && Input.GetKey(KeyCode.Alpha3))
		{
			QualitySettings.SetQualityLevel(2, true);
		}
		if (Input.GetKey(KeyCode.Q) && Input.GetKey(KeyCode.Alpha4))
		{
			QualitySettings.SetQualityLevel(3, true);
		}

		//ステージプレイ可能
		if (missflag == 0 && stagestartflag == 1 && stageclearflag == 0)
		{
			//ポーズ
			if (Input.GetKeyDown(KeyCode.Tab))
			{
				// XOR flips 0 and 1; at 2 nothing changes, so neither branch below runs.
				if (pauseflag < 2)
				{
					pauseflag ^= 1;

					if (!GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().isPlaying)
					{
						GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
					}
				}

				//ポーズ中はポーズを説明するテキストを表示し、BGMの音量を下げる
				if (pauseflag == 1)
				{
					pause_obj.GetComponent<Text>().enabled = true;
					pausecontrol_obj.GetComponent<Text>().enabled = true;
					GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().volume = 0.25f;

					// A time scale of zero stops physics and scaled deltaTime, so movement and the
					// timer halt while Update still reads Tab.
					Time.timeScale = 0;
				}
				else if (pauseflag == 0)
				{
					pause_obj.GetComponent<Text>().enabled = false;
					pausecontrol_obj.GetComponent<Text>().enabled = false;
					GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().volume = 1.0f;

					Time.timeScale = 1;
				}
			}

			//ポーズ中にQキーを押すとタイトル画面に戻る
			if (pauseflag == 1)
			{
				if (Input.GetKeyDown(KeyCode.Q))
				{
					// Value 2 keeps movement, collisions and the timer off while the fade runs.
					pauseflag = 2;
					pause_obj.GetComponent<Text>().enabled = false;
					pausecontrol_obj.GetComponent<Text>().enabled = false;
					Time.timeScale = 1;

					Fade_Controller.next_scene_id = "titlescreen";
					Fade_Controller.fade_flag = 2;

					if (!GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().isPlaying)
					{
						GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
					}
				}
			}
		}

		//ポーズ中はキー入力を受け付けない
		if (missflag == 0 && stagestartflag == 1 && stageclearflag == 0 && pauseflag == 0)
		{
			//プレイヤー向きと速度制御(キー統括なし)
			if (Input.GetKey(KeyCode.UpArrow)) { nowspeed += 8.4f * Time.deltaTime * 60; }
			if (Input.GetKey(KeyCode.DownArrow)) { nowspeed -= 4.2f * Time.deltaTime * 60; }
			// A net 2 per frame after the decay of 1, clamped to ±10.
			if (Input.GetKey(KeyCode.LeftArrow)) { add_rotation.y -= 3 * Time.deltaTime * 60; }
			if (Input.GetKey(KeyCode.RightArrow)) { add_rotation.y += 3 * Time.deltaTime * 60; }
			// Jump needs a collider other than the player's own within spherescale of the pivot and
			// jumpflag 0; the impulse itself is applied in FixedUpdate.
			if (Input.GetKeyDown(KeyCode.Z) && jumpflag == 0 && Physics.OverlapSphere(transform.position, spherescale).Any(c => c.gameObject != gameObject))
			{
				// jumpflag: 0 grounded, 1 jump requested for the next FixedUpdate, 2 airborne.
				jumpflag = 1;

				GetComponent<AudioSource>().PlayOneShot(se_jump);
			}


			//カメラ変更
			if (Input.GetKeyDown(KeyCode.C))
			{
				// Cycles 0, 1, 2, 3, then back to 0.
				cameramode++;
				if (cameramode > 3) { cameramode = 0; }
			}
			//背面カメラ
			backcameraflag = false;
			// Cleared each frame, so the reverse view lasts only while X is held.
			if (Input.GetKey(KeyCode.X)) { backcameraflag = true; }

			//プレイヤー回転値を固定
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		}
		else
		{
			//変数初期化
			backcameraflag = false;
		}

		//プレイヤー着地判定
		if (GetComponent<Rigidbody>().velocity.y < - 5e-6f && jumpflag == 0) { jumpflag = 2; }
		// Runs in every state, so a request cannot be left pending across a landing.
		if (jumpflag == 2 && Physics.OverlapSphere(transform.position, spherescale).Any(c => c.gameObject != gameObject)) { jumpflag = 0; }

		//プレイヤー回転値を丸める
		if (add_rotation.y > 10) { add_rotation.y = 10; }
		if (add_rotation.y < -10) { add_rotation.y = -10; }

		//プレイヤー回転速度調整
		if (add_rotation.y > 0)
		{
			add_rotation.y -= Time.deltaTime * 60;
			if (add_rotation.y <= 0) { add_rotation.y = 0; }
		}
		else if (add_rotation.y < 0)
		{
			add_rotation.y += Time.deltaTime * 60;
			if (add_rotation.y >= 0) { add_rotation.y = 0; }
		}

		//プレイヤー最大速度設定
		if (nowspeed > 84) { nowspeed = 84; }
		if (nowspeed < -42) { nowspeed = -42; }

		//プレイヤー最大速度調整
		if (nowspeed > 0)
		{
			nowspeed -= Time.deltaTime * 60 * 5;
			if (nowspeed <= 0) { nowspeed = 0; }
		}
		else if (nowspeed < 0)
		{
			nowspeed += Time.deltaTime * 60 * 2.5f;
			if (nowspeed >= 0) { nowspeed = 0; }
		}

		//現在のプレイヤー回転値
		now_rotation += add_rotation;

		//プレイヤーの現在の位置
		Vector3 tmppos = transform.position;

		//プレイヤーが下に落ちたら
		if (missflag == 0 && stagestartflag == 1 && stageclearflag == 0 && tmppos.y < -5)
		{
			nowlife = 0;
			Rect tmprect = life_obj.GetComponent<RawImage>().uvRect;
			tmprect.x = nowlife / 4.0f;
			life_obj.GetComponent<RawImage>().uvRect = tmprect;

			Miss(1);
		}

		if(damagecount > 0)
		{
			// Counts down in scaled seconds, so pause holds the invulnerability time.
			damagecount-=Time.deltaTime;
			if(damagecount <= 0)
			{
				damagecount = 0;
			}
		}

		//プレイヤーの位置を丸める
		if (tmppos.x < -5000) { tmppos.x = -5000; }
		if (tmppos.x > 5000) { tmppos.x = 5000; }

		if (tmppos.y < -500) { tmppos.y = -500; }
		if (tmppos.y > 10000) { tmppos.y = 10000; }

		if (tmppos.z < -5000) { tmppos.z = -5000; }
		if (tmppos.z > 5000) { tmppos.z = 5000; }

		//プレイヤーの位置を確定
		transform.position = tmppos;

	}

	//プレイヤー移動
	void PlayerMove()
	{
		//プレイヤーがミスしていない	かつ
		//													ステージスタート完了	かつステージクリアしていない	かつポーズ中ではない
		if (missflag == 0 && stagestartflag == 1 && stageclearflag == 0 && pauseflag == 0)
		{
			//プレイヤーを前に進ませる
			GetComponent<Rigidbody>().AddForce(Mathf.Sin(now_rotation.y / Mathf.Rad2Deg) * nowspeed, 0, Mathf.Cos(now_rotation.y / Mathf.Rad2Deg) * nowspeed);

			// The force above points along the yaw, with 0° giving +z and 90° giving +x. Platform
			// push adds a fifteenth of its speed per step, then x and z keep 95%, which acts as
			// drag so speed settles; y is left for gravity and jumps.
			GetComponent<Rigidbody>().velocity += (MoveObject_Controller.MoveSpeed3 + MoveObject2_Controller.MoveSpeed3) / 15;
			GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x * 0.95f, GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z * 0.95f);

			//プレイヤーを回転させる
			GetComponent<Rigidbody>().AddTorque(0, add_rotation.y, 0);
			// Keeps 90% of the yaw spin per step and zeroes spin on the other axes.
			GetComponent<Rigidbody>().angularVelocity = new Vector3(0, GetComponent<Rigidbody>().angularVelocity.y * 0.9f, 0);

			if (jumpflag == 1)
			{
				//プレイヤーをジャンプさせる
				GetComponent<Rigidbody>().AddForce(0, 13, 0, ForceMode.Impulse);
				// The impulse is applied once; landing detection in PlayerControl resets the flag
				// to 0.
				jumpflag = 2;
			}

			//パケのアニメーションスピードを調整
			GetComponent<Animator>().speed = Mathf.Abs(GetComponent<Rigidbody>().velocity.magnitude * 2.0f) + 0.005f;

		}

		//プレイヤーがミスしていない	かつ
		//													ステージスタート完了	かつステージクリアしている	かつポーズ中ではない
		if (missflag == 0 && stagestartflag == 1 && stageclearflag == 1 && pauseflag == 0)
		{
			// After the clear there is no drive force or torque, but platform push and damping
			// continue, so the player coasts to rest and still rides platforms.
			GetComponent<Rigidbody>().velocity += (MoveObject_Controller.MoveSpeed3 + MoveObject2_Controller.MoveSpeed3) / 15;
			GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x * 0.95f, GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z * 0.95f);
			GetComponent<Rigidbody>().angularVelocity = new Vector3(0, GetComponent<Rigidbody>().angularVelocity.y * 0.9f, 0);

			// Speed is twice the velocity plus 0.005, so a still player still animates very
			// slowly.
			GetComponent<Animator>().speed = Mathf.Abs(GetComponent<Rigidbody>().velocity.magnitude * 2.0f) + 0.005f;
		}
	}

	//カメラ移動
	void CameraProcess()
	{
		//現在のカメラ位置
		Vector3 campos = camera_obj.transform.position;
		//現在のカメラ回転角度
		Vector3 camrot = camera_obj.transform.eulerAngles;
		Vector3 nowpos = new Vector3(transform.position.x, transform.position.y, transform.position.z);

		//ミスしていない時はプレイヤーのY軸回転に合わせる
		if (missflag == 0)
		{
			now_rotation.y = transform.eulerAngles.y;
		}

		// Follow camera 7 units behind and 3 up, pitched 15°; e.g. yaw 0 puts it at (x, y+3, z-7).
		if (cameramode == 0)
		{
			if (!backcameraflag)
			{
				campos.x = -Mathf.Sin(now_rotation.y * Mathf.PI / 180.0f) * 7 + nowpos.x;
				campos.y = (transform.position.y) + 3;
				campos.z = -Mathf.Cos(now_rotation.y * Mathf.PI / 180.0f) * 7 + nowpos.z;

				camrot.x = 15;
				camrot.y = now_rotation.y;
				camrot.z = 0;
				camera_obj.transform.position = campos;
				camera_obj.transform.eulerAngles = camrot;
			}

			if (backcameraflag)
			{
				// Mirrored in front of the player and turned 180° to face back at it.
				campos.x = Mathf.Sin(now_rotation.y * Mathf.PI / 180.0f) * 7 + nowpos.x;
				campos.y = (transform.position.y) + 3;
				campos.z = Mathf.Cos(now_rotation.y * Mathf.PI / 180.0f) * 7 + nowpos.z;
				camrot.x = 15;
				camrot.y = now_rotation.y + 180;
				camrot.z = 0;
				camera_obj.transform.position = campos;
				camera_obj.transform.eulerAngles = camrot;
			}
			RaycastHit hit;
			// If the line from one unit above the player to the camera hits something, the camera
			// moves 99% of the way to the hit and 0.4 units out along the surface normal.
			if (Physics.Linecast(transform.position + Vector3.up, camera_obj.transform.position, out hit))
			{
				campos = Vector3.Lerp(camera_obj.transform.position, hit.point, 0.99f);
				campos += (hit.normal / 2.5f);
			}

			camera_obj.transform.position = campos;
		}
		else if (cameramode == 1)
		{
			// First-person view from the pivot with the body's rotation.
			campos = nowpos;
			camrot = transform.eulerAngles;
			camera_obj.transform.position = campos;
			camera_obj.transform.eulerAngles = camrot;
		}
		else if (cameramode == 2)
		{
			campos = nowpos;
			camrot = transform.eulerAngles;
			campos.y += 3;
			// Raised 3 units and pitched 45° downward.
			camrot.x += 45;
			camera_obj.transform.position = campos;
			camera_obj.transform.eulerAngles = camrot;
		}
		else if (cameramode == 3)
		{
			campos = nowpos;
			camrot = transform.eulerAngles;
			// Pitched 75° upward.
			camrot.x -= 75;
			camera_obj.transform.position = campos;
			camera_obj.transform.eulerAngles = camrot;
		}
	}

	//タイマー制御
	void TimerProcess()
	{
		// Refreshed each frame even when paused or after a miss; a slightly negative time
		// truncates to 00:00.
		int min = (int)stagetime_f / 3600;
		int sec = ((int)stagetime_f / 60) % 60;
		timetext_obj.GetComponent<Text>().text = Language_Controller.msd_time + min.ToString("D2") + ":" + sec.ToString("D2");

		if (stagestartflag == 1 && missflag == 0 && stageclearflag == 0 && pauseflag == 0)
		{
			// The loop stops after the Miss call because missflag is then set.
			stagetime_f -= Time.deltaTime * 60;
			//制限時間が過ぎたらゲームオーバー
			if (stagetime_f <= 0)
			{
				nowlife = 0;
				Rect tmprect = life_obj.GetComponent<RawImage>().uvRect;
				tmprect.x = nowlife / 4.0f;
				life_obj.GetComponent<RawImage>().uvRect = tmprect;
				GetComponent<AudioSource>().PlayOneShot(se_timeout);

				Miss(2);
			}
		}

		//残り30秒で急かす
		if (stagetime_f <= (30 * 60))
		{
			// The flag makes the speed-up and warning happen once at 30 seconds left (1800 ticks).
			if (timefewflag == 0)
			{
				timefewflag = 1;

				GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().pitch = 1.25f;

				timefewtext_obj.GetComponent<Text>().enabled = true;
			}
		}

		//テキストを非表示に
		if (stagetime_f <= (25 * 60))
		{
			// At 25 seconds the warning hides and the flag moves to 2, so it never returns.
			if (timefewflag == 1)
			{
				timefewtext_obj.GetComponent<Text>().enabled = false;
				timefewflag = 2;
			}
		}


		//現在の制限時間
		int nowtime = (int)stagetime_f;

		//１秒の前半後半で文字色を変える
		//オレンジ色になると急かす
		if ((nowtime % 60) >= 0 && (nowtime % 60) <= 29) { if (timefewflag >= 1) { timetext_obj.GetComponent<Text>().color = new Color32(255, 127, 0, 255); } else { timetext_obj.GetComponent<Text>().color = new Color32(255, 255, 255, 255); } }
		if ((nowtime % 60) >= 30 && (nowtime % 60) <= 59) { timetext_obj.GetComponent<Text>().color = new Color32(255, 255, 255, 255); }
	}

	//その他の制御
	void OtherProcess()
	{
		//プレイヤーが死んだ時の処理
		//						ステージスタート完了	かつミスしている				かつクリアしていない	かつポーズ中ではない
		if (missflag >= 1 && stagestartflag == 1 && stageclearflag == 0 && pauseflag == 0)
		{
			// After 240 ticks (4 seconds at 60 fps) the retry prompt shows and Z returns to stage
			// select.
			missflagcount += Time.deltaTime * 60;
			//死んで数秒たったら
			if (missflagcount > (60 * 4))
			{
				retry_obj.GetComponent<Text>().enabled = true;
				if (Input.GetKeyDown(KeyCode.Z))
				{
					Fade_Controller.next_scene_id = "stageselect";
					Fade_Controller.fade_flag = 2;

					if (!GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().isPlaying)
					{
						GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
					}
				}

				//ずっと同じ処理にならないように制限
				missflagcount = (60 * 4) + 1;
			}
		}

		//ステージクリアした時の処理
		//						ステージスタート完了	かつミスしていない		かつクリアしている	かつポーズ中ではない
		if (missflag == 0 && stagestartflag == 1 && stageclearflag == 1 && pauseflag == 0)
		{
			// Clears also move to stage select after 240 ticks.
			stageclearflagcount += Time.deltaTime * 60;
			//クリア数秒後、ステージセレクトへ
			if (stageclearflagcount > (60 * 4))
			{
				Fade_Controller.next_scene_id = "stageselect";
				Fade_Controller.fade_flag = 2;

				//ループの防止
				stageclearflagcount = (60 * 4) + 1;
			}
		}

		//ケーキを回収しきったとき
		//		ケーキをすべて回収	かつクリアしていない				かつポーズ中じゃない	かつミスしていない	かつステージスタートしている
		if (cake_count >= cake_num && stageclearflag == 0 && pauseflag == 0 && missflag == 0 && stagestartflag == 1)
		{
			//ステージクリア表示オン
			stagecleartext_obj.GetComponent<Text>().enabled = true;
			timefewtext_obj.GetComponent<Text>().enabled = false;

			stageclearflag = 1;
			GetComponent<AudioSource>().PlayOneShot(se_finish);

			GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().Stop();
		}

		//ステージスタート処理
		if (stagestartflag == 0)
		{
			// Held at zero each frame until the 180-tick delay (3 seconds at 60 fps) ends; pause
			// cannot start before then.
			GetComponent<Animator>().speed = 0;

			//ステージスタート時は動かない
			stagestartflagcount += Time.deltaTime * 60;
			if (stagestartflagcount > 180)
			{
				//タイトル非表示
				titletext_obj.GetComponent<Text>().enabled = false;

				// Releases the body to physics at the same moment play starts.
				GetComponent<Rigidbody>().isKinematic = false;

				//動きを許可
				GetComponent<Animator>().enabled = true;

				stagestartflag = 1;
			}
		}

	}

	/*
		miss条件
		type==0	ライフが0になった
		type==1	落下失敗
		type==2	制限時間切れ
	*/
	void Miss(int type)
	{
		// Only the first miss counts, and none are taken while paused or after a clear.
		if (missflag == 0 && stageclearflag == 0 && pauseflag == 0 && stagestartflag == 1)
		{

			GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().Stop();

			timefewtext_obj.GetComponent<Text>().enabled = false;


			if (type == 0)
			{
				missflag = 1;
				misstext_obj.GetComponent<Text>().enabled = true;

				//のけぞるようにする
				GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
				//物理ドレにする
				GetComponent<SphereCollider>().material = missphysic;

				pacco_face.GetComponent<MeshRenderer>().material = missface;

				misstext_obj.GetComponent<Text>().text = Language_Controller.msd_miss;
			}

			if (type == 1)
			{
				missflag = 2;
				misstext_obj.GetComponent<Text>().enabled = true;

				//のけぞるようにする
				GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
				//物理ドレにする
				GetComponent<SphereCollider>().material = missphysic;
				//ふっとばす
				GetComponent<Rigidbody>().angularVelocity = new Vector3(5, 5, 5);

				pacco_face.GetComponent<MeshRenderer>().material = missface;

				misstext_obj.GetComponent<Text>().text = Language_Controller.msd_miss;

				GetComponent<AudioSource>().PlayOneShot(se_fall);
			}

			if (type == 2)
			{
				missflag = 1;
				misstext_obj.GetComponent<Text>().enabled = true;
				//のけぞるようにする
				GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
				//物理ドレにする
				GetComponent<SphereCollider>().material = missphysic;

				pacco_face.GetComponent<MeshRenderer>().material = missface;

				misstext_obj.GetComponent<Text>().text = Language_Controller.msd_timeout;
			}

		}
	}

	//ダメージ
	void Damage()
	{
		// One second without damage after each hit, so three hits in separate seconds take all 3
		// lives.
		if(damagecount <= 0)
		{
			damagecount=1;
			nowlife--;
			if (nowlife <= 0) { nowlife = 0; }

			Rect tmprect = life_obj.GetComponent<RawImage>().uvRect;
			tmprect.x = nowlife / 4.0f;
			life_obj.GetComponent<RawImage>().uvRect = tmprect;

			if (nowlife == 0)
			{
				// The damage sound below still plays on the final hit.
				Miss(0);
			}

			GetComponent<AudioSource>().PlayOneShot(se_damage);
		}
	}

}

/*
 * Turns a ghost toward the player and fires its beam on a cycle held in beam_flag: 0 waiting, 1
 * fire, 2 in flight, 3 retract, 4 reset. Update makes the timed moves (0 to 1 after 5 seconds, 2
 * to 3 after 10, 4 back to 0) and FixedUpdate does the physics work for 1 and 3;
 * Eyeghostbeam_Controller can also set 3 early. Nothing runs unless one player controller class
 * reports started, no miss, no clear and no pause.
 */
using UnityEngine;

public class Eyeghost_Controller : MonoBehaviour
{
	GameObject obj_pacco;			//パックマンオブジェクト格納

	float beam_time;				//ビームのクールタイム
	public int beam_flag;			//ビームが撃たれているか否か
	Vector3 beam_pos;				//ビーム発射位置
	Vector3 beam_defpos;			//ビームのデフォルト位置
	Vector3 beam_vel;				//ビームの速度格納用
	public AudioClip se_beam;		//ビームの射撃音
	public GameObject obj_beam;		//ビームのゲームオブジェクト格納用
	public GameObject obj_light;	//ビームが打たれたら現れる赤いライト格納用

	// Use this for initialization
	void Start()
	{
		beam_time = 0.0f;
		beam_flag = 0;
		beam_vel = Vector3.zero;
		beam_pos = obj_beam.transform.position;
		// beam_defpos is the rest position the beam is put back to on retract.
		beam_defpos = obj_beam.transform.position;

		obj_pacco = GameObject.FindWithTag("Player");
	}

	// Update is called once per frame
	void Update()
	{
		//クリア前かつミス前かつポーズ中以外
		if ((Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0 && Player_Controller.pauseflag == 0) || (PlayerRemake_Controller.stagestartflag == 1 && PlayerRemake_Controller.missflag == 0 && PlayerRemake_Controller.stageclearflag == 0 && PlayerRemake_Controller.pauseflag == 0))
		{
			//パックマンの方に向く
			transform.LookAt(obj_pacco.transform);

			//ビームが撃たれていないとき
			beam_time += Time.deltaTime;
			if (beam_flag == 0 && beam_time > 5.0f)
			{
				beam_flag = 1;
				// beam_time is not reset on the move to 2, so the 10 seconds count from the
				// firing.
				beam_time = 0.0f;
			}

			//ビームが撃たれてから一定時間たったら遠くに消える処理に行く
			if (beam_flag == 2 && beam_time > 10.0f)
			{
				// State 3 is only acted on in FixedUpdate, which then sets 4 so the next Update
				// returns to 0 with a fresh timer.
				beam_flag = 3;
			}

			//ビームが元に戻ったら
			if (beam_flag == 4)
			{
				beam_flag = 0;
				beam_time = 0.0f;
			}
		}
	}

	//fpsに依存しない物理演算
	void FixedUpdate()
	{
		//クリア前かつミス前かつポーズ中以外
		if ((Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0 && Player_Controller.pauseflag == 0) || (PlayerRemake_Controller.stagestartflag == 1 && PlayerRemake_Controller.missflag == 0 && PlayerRemake_Controller.stageclearflag == 0 && PlayerRemake_Controller.pauseflag == 0))
		{
			//撃った瞬間
			if (beam_flag == 1)
			{
				//パックマンの自分から見た角度を求める
				//ビーム暴発防止のため、形の違いを承知でupdateでビームの位置取得しなおす
				beam_pos = obj_beam.transform.position;
				// Heading in radians measured from +z toward +x: with the player straight along
				// +x, angle is pi/2, so the beam starts 2 units along +x and flies at (25, 0, 0).
				float angle = Mathf.Atan2(obj_pacco.transform.position.x - beam_pos.x, obj_pacco.transform.position.z - beam_pos.z);

				//自分の顔より少し前の位置にビーム誕生
				beam_pos.x += Mathf.Sin(angle) * 2.0f;
				beam_pos.z += Mathf.Cos(angle) * 2.0f;
				obj_beam.transform.position = beam_pos;

				//どの方向に打つか求める
				beam_vel = new Vector3(Mathf.Sin(angle) * 25.0f, 0.0f, Mathf.Cos(angle) * 25.0f);

				//ビームの物理演算をする
				obj_beam.GetComponent<Rigidbody>().isKinematic = false;

				//ビームの速度指定して、射撃音を出す
				obj_beam.GetComponent<Rigidbody>().velocity = beam_vel;
				GetComponent<AudioSource>().PlayOneShot(se_beam);

				//赤い光、消えていたのをつける
				obj_light.GetComponent<Light>().enabled = true;

				//ビーム象、消えていたのをつける
				obj_beam.GetComponent<MeshRenderer>().enabled = true;

				//一度撃ったらフラグを更新
				beam_flag = 2;
			}

			//ビームが消えるとき
			if (beam_flag == 3)
			{
				//赤い光を消す
				obj_light.GetComponent<Light>().enabled = false;

				//ビームを象を消す(消えていないと何かにあたったときキューブなどが見える)
				obj_beam.GetComponent<MeshRenderer>().enabled = false;

				//ビームを撃つ前の元の位置に戻す
				obj_beam.transform.position = beam_defpos;

				//弾丸が何かにあたっても物理挙動しないようにして止める
				obj_beam.GetComponent<Rigidbody>().isKinematic = true;

				//速度を0にする
				obj_beam.GetComponent<Rigidbody>().velocity = Vector3.zero;

				//初期化
				beam_flag = 4;
			}
		}
	}
}

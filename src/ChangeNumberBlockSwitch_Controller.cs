/*
 * A puzzle switch that, when the player bumps it while it is ready, compares the digits of its
 * linked number blocks with a fixed combination picked by id (0, 1 or 2). A match plays the switch
 * and OK sounds, hides the switch for good and makes a set of magic boxes non-kinematic so physics
 * drops them. A miss plays the NG sound, hides the switch, releases one coppa object and sets its
 * Enemy_Controller moveflag to 1; Update then brings the switch back after 2 seconds. flag holds
 * the state: 1 ready, 0 counting down, 2 solved.
 */
using UnityEngine;

public class ChangeNumberBlockSwitch_Controller : MonoBehaviour
{
	float time;		//経過時間用変数
	/// <summary>
	/// Only 0, 1 and 2 are used, and Update acts only on 0, so a switch set to 2 stays hidden with
	/// its collider off.
	/// </summary>
	int flag;		//コロコロ数字スイッチがアクティブか否か

	//数字ブロックとコロコロ数字スイッチで連携するID設定
	public int id;

	//コロッぱパズルのコロッぱオブジェクトを格納
	readonly GameObject[] obj_coppa = gameObjects;
	/// <summary>
	/// Static, so every instance's obj_coppa points at the same three slots; each Start overwrites
	/// them with the objects named coppa1 to coppa3.
	/// </summary>
	static readonly GameObject[] gameObjects = new GameObject[3];

	//数字ブロック格納
	public ChangeNumberBlock_Controller[] cnbc;

	//マジックボックス格納
	public GameObject[] mb_obj;
	public AudioClip se_switch;
	public AudioClip se_ok;
	public AudioClip se_ng;

    // Use this for initialization
    void Start()
    {
		flag = 1;
		time = 0.0f;

		obj_coppa[0] = GameObject.Find("coppa1");
		obj_coppa[1] = GameObject.Find("coppa2");
		obj_coppa[2] = GameObject.Find("coppa3");
    }

    // Update is called once per frame
    void Update()
    {
		if (flag == 0)
		{
			time += Time.deltaTime;
			// The 2-second wait restarts from 0 on each miss, since every miss branch resets time.
			if (time >= 2.0f)
			{
				flag = 1;
				GetComponent<MeshRenderer>().enabled = true;
				GetComponent<MeshCollider>().enabled = true;
			}
		}
    }

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("Player"))
		{
			if (flag == 1)
			{
				//たくパコスイッチ
				if (id == 0)
				{
					// Needs at least four entries in cnbc; the id 1 and id 2 checks need six and
					// ten.
					if (cnbc[0].now_num == 2 &&
						cnbc[1].now_num == 4 &&
						cnbc[2].now_num == 7 &&
						cnbc[3].now_num == 1)
					{
						GetComponent<AudioSource>().PlayOneShot(se_switch, 2.0f);
						GetComponent<AudioSource>().PlayOneShot(se_ok, 2.0f);
						GetComponent<MeshRenderer>().enabled = false;
						GetComponent<MeshCollider>().enabled = false;
						// mb_obj must hold at least as many boxes as the loop count: three here,
						// two for id 1 and seven for id 2.
						for (int i = 0; i < 3; i++)
							mb_obj[i].GetComponent<Rigidbody>().isKinematic = false;
						time = 0.0f;
						flag = 2;
					}
					else
					{
						GetComponent<AudioSource>().PlayOneShot(se_switch, 2.0f);
						GetComponent<AudioSource>().PlayOneShot(se_ng, 2.0f);
						GetComponent<MeshRenderer>().enabled = false;
						GetComponent<MeshCollider>().enabled = false;
						// Each id has its own coppa slot: id 0 releases coppa1, id 1 coppa2 and id
						// 2 coppa3.
						obj_coppa[0].GetComponent<Rigidbody>().isKinematic = false;
						obj_coppa[0].GetComponent<Enemy_Controller>().moveflag = 1;
						time = 0.0f;
						flag = 0;
					}
				}
				//ロボnauスイッチ
				else if (id == 1)
				{
					if (cnbc[0].now_num == 8 &&
						cnbc[1].now_num == 3 &&
						cnbc[2].now_num == 0 &&
						cnbc[3].now_num == 6 &&
						cnbc[4].now_num == 5 &&
						cnbc[5].now_num == 9)
					{
						GetComponent<AudioSource>().PlayOneShot(se_switch, 2.0f);
						GetComponent<AudioSource>().PlayOneShot(se_ok, 2.0f);
						GetComponent<MeshRenderer>().enabled = false;
						GetComponent<MeshCollider>().enabled = false;
						for (int i = 0; i < 2; i++)
							mb_obj[i].GetComponent<Rigidbody>().isKinematic = false;
						time = 0.0f;
						flag = 2;
					}
					else
					{
						GetComponent<AudioSource>().PlayOneShot(se_switch, 2.0f);
						GetComponent<AudioSource>().PlayOneShot(se_ng, 2.0f);
						GetComponent<MeshRenderer>().enabled = false;
						GetComponent<MeshCollider>().enabled = false;
						obj_coppa[1].GetComponent<Rigidbody>().isKinematic = false;
						obj_coppa[1].GetComponent<Enemy_Controller>().moveflag = 1;
						time = 0.0f;
						flag = 0;
					}
				}
				//コロコロwordスイッチ
				else if (id == 2)
				{
					if (cnbc[0].now_num == 9 &&
						cnbc[1].now_num == 6 &&
						cnbc[2].now_num == 3 &&
						cnbc[3].now_num == 1 &&
						cnbc[4].now_num == 4 &&
						cnbc[5].now_num == 5 &&
						cnbc[6].now_num == 0 &&
						cnbc[7].now_num == 8 &&
						cnbc[8].now_num == 7 &&
						cnbc[9].now_num == 2)
					{
						GetComponent<AudioSource>().PlayOneShot(se_switch, 2.0f);
						GetComponent<AudioSource>().PlayOneShot(se_ok, 2.0f);
						GetComponent<MeshRenderer>().enabled = false;
						GetComponent<MeshCollider>().enabled = false;
						for (int i = 0; i < 7; i++)
							mb_obj[i].GetComponent<Rigidbody>().isKinematic = false;
						time = 0.0f;
						flag = 2;
					}
					else
					{
						GetComponent<AudioSource>().PlayOneShot(se_switch, 2.0f);
						GetComponent<AudioSource>().PlayOneShot(se_ng, 2.0f);
						GetComponent<MeshRenderer>().enabled = false;
						GetComponent<MeshCollider>().enabled = false;
						obj_coppa[2].GetComponent<Rigidbody>().isKinematic = false;
						obj_coppa[2].GetComponent<Enemy_Controller>().moveflag = 1;
						time = 0.0f;
						flag = 0;
					}
				}
			}
		}
	}
}

/*
 * Runs a three-reel number slot. Each running reel steps to the next material every 1/15 s, and
 * switches pressed by the player stop reels through the shared flags. Once all three reels stop,
 * equal values open the door through SlotDoor_Controller.flag; otherwise one of three enemies is
 * released. Two seconds after a miss, the reels and switches reset. After a match the door flag
 * leaves 0, which halts this Update.
 */
using UnityEngine;

public class SlotSwitch_Controller: MonoBehaviour {

	readonly static GameObject[] gameObjects = new GameObject[3];
	/// <summary>
	/// obj_slot refers to the static array itself, so every instance of this script fills the same
	/// three slots.
	/// </summary>
	readonly GameObject[] obj_slot = gameObjects;		// スロットパネルに対応するオブジェクト
	readonly float[] slot_panel_time = new float[3];
	readonly int[] slot_panel_value = new int[3];		// 現在値
	public Material[] obj_slot_num;						// スロットの数
	public static GameObject[] obj_switch = new GameObject[3];	// スロットスイッチに対応するオブジェクト
	public static GameObject player;			// プレイヤーを格納する場所

	/// <summary>
	/// Static so that SlotSwitchPush_Controller can clear an entry when its switch is pressed.
	/// </summary>
	public static bool[] slot_panel_flag = new bool[3];			// trueの場合はスロットパネルが作動

	readonly GameObject[] obj_coppa = new GameObject[3];

	private int slot_flag;
	private float slot_stop_time;
	private int ngcount;
	public AudioClip se_ok;
	public AudioClip se_ng;

	void Start () {
		obj_slot[0] = GameObject.Find ("number_panel_l");
		obj_slot[1] = GameObject.Find ("number_panel_c");
		obj_slot[2] = GameObject.Find ("number_panel_r");

		obj_switch[0] = GameObject.Find ("switch_l_off");
		obj_switch[1] = GameObject.Find ("switch_c_off");
		obj_switch[2] = GameObject.Find ("switch_r_off");

		obj_coppa[0] = GameObject.Find ("coppa1");
		obj_coppa[1] = GameObject.Find ("coppa2");
		obj_coppa[2] = GameObject.Find ("coppa3");

		player = GameObject.FindWithTag ("Player");

		slot_flag = 0;
		slot_stop_time = 0f;
		ngcount = 0;

		// obj_slot_num must hold at least one material, because index 0 is shown at start.
		for (int i = 0; i < obj_slot.Length; i++) {
			slot_panel_time [i] = 0f;
			slot_panel_flag [i] = true;						// true = パネルが作動、false = 停止中
			slot_panel_value [i] = 0;
			obj_slot [i].GetComponent<MeshRenderer> ().material = obj_slot_num [slot_panel_value [i]];
		}
	}

	// ==================================================
	// Update処理
	// ==================================================
	void Update () {
		if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0 && Player_Controller.pauseflag == 0 && SlotDoor_Controller.flag == 0) {
			if (slot_flag == 0) {
				//数値回転の計算
				for (int i = 0; i < obj_slot.Length; i++) {
					if (slot_panel_flag [i] == true) {
						slot_panel_time [i] += Time.deltaTime;
						// 0.06666667 s is 1/15 s, so a running reel shows about 15 values a
						// second. Resetting the timer to 0 drops any overshoot.
						if (slot_panel_time [i] > 0.06666667f) {
							slot_panel_value [i]++;
							// Wraps to 0 after the last material; with 10 materials the value goes
							// from 9 to 0.
							if (slot_panel_value [i] > obj_slot_num.Length - 1) {
								slot_panel_value [i] = 0;
							}
							obj_slot [i].GetComponent<MeshRenderer> ().material = obj_slot_num [slot_panel_value [i]];
							slot_panel_time [i] = 0f;
						}
					}
				}

				//数値回転の停止的中判定
				int stopcount = 0;
				int hit = 0;
				for (int i = 0; i < obj_slot.Length; i++) {
					if (slot_panel_flag [i] == false) {
						stopcount++;
					}
				}
				// Looks for a value from 0 to 9 held by all three reels. Values 4,4,4 stop the
				// loop at j=4 with hit 3. Values 4,4,7 leave hit at the count for j=9, which is 0.
				for (int j = 0; j < 10; j++) {
					hit = 0;
					for (int i = 0; i < obj_slot.Length; i++) {
						if (slot_panel_value [i] == j) {
							hit++;
						}
						if (hit == obj_slot.Length) {
							break;
						}
					}
					if (hit == obj_slot.Length) {
						break;
					}
				}
				// The result is decided only once every reel has stopped.
				if (stopcount >= obj_slot.Length) {
					if (hit >= obj_slot.Length) {
						slot_flag = 2;
						SlotDoor_Controller.flag = 1;
						GetComponent<AudioSource> ().PlayOneShot (se_ok, 2f);
					} else {
						// ngcount indexes obj_coppa, so each of the first three misses releases a
						// different enemy, and later misses only play the sound.
						if (ngcount < 3) {
							obj_coppa [ngcount].GetComponent<Rigidbody> ().isKinematic = false;		// isKinematic、重力無効化オフ
							obj_coppa [ngcount].GetComponent<Enemy_Controller> ().moveflag = 1;
						}
						slot_flag = 1;
						GetComponent<AudioSource> ().PlayOneShot (se_ng, 2f);
						ngcount++;
					}
				}
			} else {
				// Reached after a miss. Once 2 s pass, the switches are shown and enabled again
				// and all reels restart.
				slot_stop_time += Time.deltaTime;
				if (slot_stop_time > 2f) {
					for (int i = 0; i < obj_slot.Length; i++) {
						obj_switch [i].GetComponent<MeshRenderer> ().enabled = true;
						obj_switch [i].GetComponent<MeshCollider> ().enabled = true;
						slot_panel_flag [i] = true;
					}
					slot_stop_time = 0f;
					slot_flag = 0;
				}
			}
		}
	}
}

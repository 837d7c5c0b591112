/*
 * Moves a door once the slot machine asks for it. When SlotSwitch_Controller sets the shared
 * static flag to 1, this object plays its sound once, becomes physics-driven and moves at
 * MoveSpeed. When it passes a bound on any axis, it is pushed just inside and made kinematic.
 * Nothing happens while the stage is not in play.
 */
using UnityEngine;

public class SlotDoor_Controller: MonoBehaviour {

	public Vector3 MoveSpeed;                // オブジェクトの移動速度
	public Vector3 MinPosition;              // オブジェクトの最小座標
	public Vector3 MaxPosition;              // オブジェクトの最大座標
	/// <summary>
	/// Shared door state: 0 waiting, 1 open requested, 2 moving. It is static, so every door in the
	/// scene reads and writes the same value.
	/// </summary>
	public static int flag;                  // オブジェクトの移動フラグ
	public AudioClip se_door;                // ドアの音

	void Start () {
		// Reset on each scene start because static values outlive the scene.
		flag = 0;
	}

	// ==================================================
	// Update処理
	// ==================================================
	void Update () {
		// Acts only while the stage has started and no miss, clear or pause is active.
		if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0 && Player_Controller.pauseflag == 0) {
			if (flag == 1) {
				GetComponent<Rigidbody> ().isKinematic = false;								// isKinematic、重力無効化オフ
				flag = 2;		// ドアのフラグを移動にする
				GetComponent<AudioSource> ().PlayOneShot (se_door, 2f);
			}

			//移動
			if (flag == 2) {
				// Each axis is checked on its own. An overshoot places the door 0.0005 inside the
				// bound (for example MaxPosition.x 5 gives x 4.9995) and makes the body kinematic.
				if (transform.position.x < MinPosition.x) {				// 座標下限
					transform.position = new Vector3 (MinPosition.x + 0.0005f, transform.position.y, transform.position.z);		// LogError対策
					GetComponent<Rigidbody> ().isKinematic = true;		// isKinematic、重力無効化オン
				} else if (transform.position.x > MaxPosition.x) {				// 座標上限
					transform.position = new Vector3 (MaxPosition.x - 0.0005f, transform.position.y, transform.position.z);		// LogError対策
					GetComponent<Rigidbody> ().isKinematic = true;		// isKinematic、重力無効化オン
				}
				if (transform.position.y < MinPosition.y) {				// 座標下限
					transform.position = new Vector3 (transform.position.x, MinPosition.y + 0.0005f, transform.position.z);	// LogError対策
					GetComponent<Rigidbody> ().isKinematic = true;		// isKinematic、重力無効化オン
				} else if (transform.position.y > MaxPosition.y) {				// 座標上限
					transform.position = new Vector3 (transform.position.x, MaxPosition.y - 0.0005f, transform.position.z);	// LogError対策
					GetComponent<Rigidbody> ().isKinematic = true;		// isKinematic、重力無効化オン
				}
				if (transform.position.z < MinPosition.z) {				// 座標下限
					transform.position = new Vector3 (transform.position.x, transform.position.y, MinPosition.z + 0.0005f);	// LogError対策
					GetComponent<Rigidbody> ().isKinematic = true;		// isKinematic、重力無効化オン
				} else if (transform.position.z > MaxPosition.z) {				// 座標上限
					transform.position = new Vector3 (transform.position.x, transform.position.y, MaxPosition.z - 0.0005f);	// LogError対策
					GetComponent<Rigidbody> ().isKinematic = true;		// isKinematic、重力無効化オン
				}
			}
		}
	}

	// ==================================================
	// FixedUpdate処理
	// ==================================================
	void FixedUpdate () {
		// Velocity is assigned every physics step while flag is 2, which this script never clears;
		// a kinematic body does not follow it.
		if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0 && Player_Controller.pauseflag == 0 && flag == 2) {
			GetComponent<Rigidbody> ().velocity = MoveSpeed;
		}
	}
}

/*
 * Moves a hazard in bursts between bounds. It stays kinematic and still for interval seconds, then
 * is released to move at MoveSpeed. When it crosses a bound it is put back just inside, the speed
 * on that axis is pointed away from the bound, and it waits again. It runs while either player
 * controller's stage has started and is not paused.
 */
using UnityEngine;

public class Thorn_Controller: MonoBehaviour {
	
	public Vector3 MoveSpeed;                // オブジェクトの移動速度
	/// <summary>
	/// Start value of MoveSpeed. Each bounce takes its sign from this value: the stored value at
	/// the lower bound and its negation at the upper bound.
	/// </summary>
	private Vector3 MoveSpeed2;              // オブジェクトの移動速度(確認用の左辺値)
	public Vector3 MinPosition;              // オブジェクトの最小座標
	public Vector3 MaxPosition;              // オブジェクトの最大座標
	
	public float interval;                   // 移動前に待つ時間
	
	private float wait;                      // 待つ時間の測定用
	private int flag;                        // 移動するかしないかのフラグ

	void Start () {
		wait = 0f;
		flag = 0;
		MoveSpeed2 = MoveSpeed;
		GetComponent<Rigidbody> ().maxAngularVelocity = 20f;	// maxAngularVelocity...許容最大角速度
		GetComponent<Rigidbody> ().isKinematic = true;			// isKinematic、重力無効化オン
	}

	void FixedUpdate () {
		if ((Player_Controller.stagestartflag == 1 && Player_Controller.pauseflag == 0) || (PlayerRemake_Controller.stagestartflag == 1 && PlayerRemake_Controller.pauseflag == 0)) {

			if (flag == 0) {
				GetComponent<Rigidbody> ().isKinematic = true;				// isKinematic、重力無効化オン
				GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 0);
				GetComponent<Rigidbody> ().angularVelocity = new Vector3 (0, 0, 0);
				// In FixedUpdate, Time.deltaTime is the fixed step, so an interval of 1 with a
				// 0.02 s step releases after about 50 steps.
				wait += Time.deltaTime;
				if (wait > interval) {
					// The hazard is released only if the stage is not cleared. A miss then
					// overrides the release and sets flag 2, which no branch handles, so it stays
					// frozen.
					if (Player_Controller.stageclearflag == 0) {
						flag = 1;
						wait = 0;
						GetComponent<Rigidbody> ().isKinematic = false;		// isKinematic、重力無効化オフ
					}
					if (Player_Controller.missflag >= 1) {
						GetComponent<Rigidbody> ().isKinematic = true;		// isKinematic、重力無効化オン
						flag = 2;
					}
				}
			} else if (flag == 1) {

				// オブジェクトの移動フラグ
				if (transform.position.x < MinPosition.x) {					// 座標下限
					// With MinPosition.x 0 the hazard is placed at 0.0005, and MoveSpeed.x takes
					// the stored value before the wait starts again.
					transform.position = new Vector3 (MinPosition.x + 0.0005f, transform.position.y, transform.position.z);		// LogError対策
					MoveSpeed.x = MoveSpeed2.x;
					flag = 0;
				} else if (transform.position.x > MaxPosition.x) {			// 座標上限
					transform.position = new Vector3 (MaxPosition.x - 0.0005f, transform.position.y, transform.position.z);	// LogError対策
					MoveSpeed.x = -MoveSpeed2.x;
					flag = 0;
				}
				if (transform.position.y < MinPosition.y) {
					transform.position = new Vector3 (transform.position.x, MinPosition.y + 0.0005f, transform.position.z);	// LogError対策
					MoveSpeed.y = MoveSpeed2.y;
					flag = 0;
				} else if (transform.position.y > MaxPosition.y) {
					transform.position = new Vector3 (transform.position.x, MaxPosition.y - 0.0005f, transform.position.z);	// LogError対策
					MoveSpeed.y = -MoveSpeed2.y;
					flag = 0;
				}
				if (transform.position.z < MinPosition.z) {
					transform.position = new Vector3 (transform.position.x, transform.position.y, MinPosition.z + 0.0005f);	// LogError対策
					MoveSpeed.z = MoveSpeed2.z;
					flag = 0;
				} else if (transform.position.z > MaxPosition.z) {
					transform.position = new Vector3 (transform.position.x, transform.position.y, MaxPosition.z - 0.0005f);	// LogError対策
					MoveSpeed.z = -MoveSpeed2.z;
					flag = 0;
				}

				// オブジェクトの移動
				GetComponent<Rigidbody> ().velocity = new Vector3 (MoveSpeed.x, MoveSpeed.y, MoveSpeed.z);
			}
		}
	}
}

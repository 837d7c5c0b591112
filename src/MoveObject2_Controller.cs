/*
 * Drives a Rigidbody at MoveSpeed until it passes MinPosition or MaxPosition on any axis with a
 * nonzero speed. It is then put just inside that limit and turned kinematic on the next step, so
 * velocity no longer moves it. MoveSpeed3 is static and shared by all instances. It passes the
 * body's velocity on while the Player touches it and decays after the body stops.
 */
using UnityEngine;

public class MoveObject2_Controller : MonoBehaviour {
	public Vector3 MoveSpeed;
	private Vector3 MoveSpeed2;
	public static Vector3 MoveSpeed3;
	public Vector3 MinPosition;
	public Vector3 MaxPosition;
	/// <summary>
	/// 0 while moving; 1 once a limit was passed, after which it never resets.
	/// </summary>
	private int flag;

	void Start () {
		flag = 0;
		MoveSpeed2 = MoveSpeed;
		// Left free to move, so the velocity set in FixedUpdate moves it until a limit is passed.
		GetComponent<Rigidbody>().isKinematic = false;
	}

	void FixedUpdate () {
		if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.pauseflag == 0) {
			if (flag == 0) {
				// Any axis whose starting speed is zero is never checked against its limits.
				if (MoveSpeed2.x != 0.0f) {
					if (transform.position.x < MinPosition.x) {
						transform.position = new Vector3 (MinPosition.x + 0.0005f, transform.position.y, transform.position.z);
						// The reversed speed always points back into range: below the minimum it
						// becomes +|speed|, above the maximum -|speed|. Example: MoveSpeed.x = -2
						// and MinPosition.x = 0; at x = -0.03, x is set to 0.0005 and MoveSpeed.x
						// becomes 2.
						if (MoveSpeed2.x < 0.0f) {
							MoveSpeed.x = -MoveSpeed2.x;
						}
						if (MoveSpeed2.x > 0.0f) {
							MoveSpeed.x = +MoveSpeed2.x;
						}
						flag = 1;
					} else if (transform.position.x > MaxPosition.x) {
						transform.position = new Vector3 (MaxPosition.x - 0.0005f, transform.position.y, transform.position.z);
						if (MoveSpeed2.x < 0.0f) {
							MoveSpeed.x = +MoveSpeed2.x;
						}
						if (MoveSpeed2.x > 0.0f) {
							MoveSpeed.x = -MoveSpeed2.x;
						}
						flag = 1;
					}
				}

				if (MoveSpeed2.y != 0.0f) {
					if (transform.position.y < MinPosition.y) {
						transform.position = new Vector3 (transform.position.x, MinPosition.y + 0.0005f, transform.position.z);
						if (MoveSpeed2.y < 0.0f) {
							MoveSpeed.y = -MoveSpeed2.y;
						}
						if (MoveSpeed2.y > 0.0f) {
							MoveSpeed.y = +MoveSpeed2.y;
						}
						flag = 1;
					} else if (transform.position.y > MaxPosition.y) {
						transform.position = new Vector3 (transform.position.x, MaxPosition.y - 0.0005f, transform.position.z);
						if (MoveSpeed2.y < 0.0f) {
							MoveSpeed.y = +MoveSpeed2.y;
						}
						if (MoveSpeed2.y > 0.0f) {
							MoveSpeed.y = -MoveSpeed2.y;
						}
						flag = 1;
					}
				}

				if (MoveSpeed2.z != 0.0f) {
					if (transform.position.z < MinPosition.z) {
						transform.position = new Vector3 (transform.position.x, transform.position.y, MinPosition.z + 0.0005f);
						if (MoveSpeed2.z < 0.0f) {
							MoveSpeed.z = -MoveSpeed2.z;
						}
						if (MoveSpeed2.z > 0.0f) {
							MoveSpeed.z = +MoveSpeed2.z;
						}
						flag = 1;
					} else if (transform.position.z > MaxPosition.z) {
						transform.position = new Vector3 (transform.position.x, transform.position.y, MaxPosition.z - 0.0005f);
						if (MoveSpeed2.z < 0.0f) {
							MoveSpeed.z = +MoveSpeed2.z;
						}
						if (MoveSpeed2.z > 0.0f) {
							MoveSpeed.z = -MoveSpeed2.z;
						}
						flag = 1;
					}
				}

				// Still runs on the step a limit is hit, so the reversed component is applied once
				// before kinematic takes over.
				GetComponent<Rigidbody> ().velocity = new Vector3 (MoveSpeed.x, MoveSpeed.y, MoveSpeed.z);
			} else if (flag == 1) {
				GetComponent<Rigidbody>().isKinematic = true;
			}
		}
	}

	/// <summary>
	/// While moving, a touching Player sets MoveSpeed3 to 95% of this body's velocity. After
	/// stopping, every stay callback from any collider scales it by 0.75, so 1.0 becomes 0.5625
	/// after two calls.
	/// </summary>
	void OnCollisionStay (Collision collision) {
		if (flag == 0) {
			if (collision.collider.CompareTag ("Player")) {
				MoveSpeed3 = GetComponent<Rigidbody>().velocity;
				MoveSpeed3 *= 0.95f;
			}
		} else {
			MoveSpeed3 *= 0.75f;
		}
	}

	/// <summary>
	/// Only the Player leaving clears the shared value.
	/// </summary>
	void OnCollisionExit (Collision collision) {
		if (collision.collider.CompareTag ("Player")) {
			MoveSpeed3 = new Vector3 (0, 0, 0);
		}
	}
}

/*
 * Moves a platform's rigidbody back and forth between MinPosition and MaxPosition while spinning
 * it at RotateSpeed. Movement is gated by the start, clear and pause flags of Player_Controller
 * and PlayerRemake_Controller. FixedUpdate runs a small state machine held in flag: waiting (0)
 * counts wait up to interval, moving (1) pushes MoveSpeed into the velocity and turns an axis
 * around at each limit, and stopped (2) holds until the player touches it again. OnCollisionStay
 * uses ridestart to decide whether a player touch is needed to start. While the player rides a
 * moving platform, OnCollisionStay also publishes the platform's velocity in the shared static
 * MoveSpeed3, which OnCollisionExit zeroes.
 */
using UnityEngine;

public class MoveObject_Controller : MonoBehaviour
{
	// 回転速度(オブジェクトごとに調整する必要がある).
	public Vector3 RotateSpeed;

	// 移動速度(オブジェクトごとに調整する必要がある).
	public Vector3 MoveSpeed;
	/// <summary>
	/// Scaled starting speed kept as a fixed reference; at a limit each axis of MoveSpeed is
	/// rebuilt from it, so the new direction depends only on which end was crossed, not on the sign
	/// given in the inspector.
	/// </summary>
	private Vector3 MoveSpeed2;

	// 移動速度2.
	public static Vector3 MoveSpeed3;

	// 最小地点(オブジェクトごとに調整する必要がある).
	public Vector3 MinPosition;

	// 最大地点(オブジェクトごとに調整する必要がある).
	public Vector3 MaxPosition;

	// インターバル(オブジェクトごとに調整する必要がある).
	public float interval;

	// 待機時間.
	private float wait;

	// フラグ
	// 0 … 待機中
	// 1 … 移動中
	private int flag;

	// ステージスタートのみと条件が付いて動き出す.
	// 0 … ステージスタートのみ
	// 1 … ステージスタートとぶつかって条件を満たす時のみ
	// 2 … ステージスタートと停止中にぶつかって条件を満たす時のみ
	public int ridestart;
	/// <summary>
	/// In mode 2 this is set by the first player touch, and nothing in this class clears it after
	/// Start, so from then on the platform cycles like mode 0.
	/// </summary>
	private bool ridestart2;
	/// <summary>
	/// Set when the player touches the platform in mode 1 and cleared while it stops at a limit, so
	/// each touch sends it on one more trip after its interval.
	/// </summary>
	private bool ridestart3;

	void Start ()
	{
		wait = 0.0f;
		flag = 0;
		// Scaled once here, so inspector speeds run 1.2 times faster (5 becomes 6), and MoveSpeed2
		// copies the scaled value.
		MoveSpeed *= 1.2f;
		MoveSpeed2 = MoveSpeed;
		ridestart2 = false;
		ridestart3 = false;

		GetComponent<Rigidbody> ().maxAngularVelocity = 20.0f;
		// Kinematic at start so physics leaves the platform in place until the state machine
		// releases it.
		GetComponent<Rigidbody> ().isKinematic = true;
		GetComponent<AudioSource> ().Pause ();
	}

	void FixedUpdate ()
	{
		// ステージスタートのみ.
		if (Player_Controller.stagestartflag == 1 || PlayerRemake_Controller.stagestartflag == 1)
		{
			// ゴール前だけ動かす.
			if (Player_Controller.stageclearflag == 0 || PlayerRemake_Controller.stageclearflag == 0)
			{
				// ポーズ中でない時.
				if (Player_Controller.pauseflag == 0 || PlayerRemake_Controller.pauseflag == 0)
				{
					//「1」動いている時.
					if (flag == 1)
					{
						// x軸.
						if (MoveSpeed2.x != 0.0f)
						{
							// 最小地点、最大地点を超えた時.
							if (transform.position.x < MinPosition.x)
							{
								// Nudging 0.0005 back inside the range keeps the next step's check
								// from seeing the platform still past the limit.
								transform.position = new Vector3 (MinPosition.x + 0.0005f, transform.position.y, transform.position.z);
								
								// Both sign cases leave MoveSpeed.x positive at the minimum: a
								// MoveSpeed2.x of 6 or -6 gives 6, so the platform heads back
								// toward MaxPosition.
								if (MoveSpeed2.x < 0.0f)
								{
									MoveSpeed.x = -MoveSpeed2.x;
								}
								
								if (MoveSpeed2.x > 0.0f)
								{
									MoveSpeed.x = MoveSpeed2.x;
								}

								// At a limit, modes 0 and 2 go straight to waiting with the sound
								// paused, while mode 1 goes to the stopped state until the player
								// touches it again.
								if (ridestart == 0)
								{
									GetComponent<AudioSource> ().Pause ();
									flag = 0;
								}
								else if (ridestart == 1)
								{
									flag = 2;
								}
								else if (ridestart == 2)
								{
									GetComponent<AudioSource> ().Pause ();
									flag = 0;
								}
							}
							else if (transform.position.x > MaxPosition.x)
							{
								transform.position = new Vector3 (MaxPosition.x - 0.0005f, transform.position.y, transform.position.z);
								
								// At the maximum the result is always negative: a MoveSpeed2.x of
								// 6 or -6 gives -6.
								if (MoveSpeed2.x < 0.0f)
								{
									MoveSpeed.x = MoveSpeed2.x;
								}
								
								if (MoveSpeed2.x > 0.0f)
								{
									MoveSpeed.x = -MoveSpeed2.x;
								}

								if (ridestart == 0)
								{
									GetComponent<AudioSource> ().Pause ();
									flag = 0;
								}
								else if (ridestart == 1)
								{
									flag = 2;
								}
								else if (ridestart == 2)
								{
									GetComponent<AudioSource> ().Pause ();
									flag = 0;
								}
							}
						}
						
						// y軸.
						if (MoveSpeed2.y != 0.0f)
						{
							// 最小地点、最大地点を超えた時.
							if (transform.position.y < MinPosition.y)
							{
								// The y and z axes repeat the x logic, and an axis whose starting
								// speed is zero is not bounded at all.
								transform.position = new Vector3 (transform.position.x, MinPosition.y + 0.0005f, transform.position.z);
								
								if (MoveSpeed2.y < 0.0f)
								{
									MoveSpeed.y = -MoveSpeed2.y;
								}
								
								if (MoveSpeed2.y > 0.0f)
								{
									MoveSpeed.y = MoveSpeed2.y;
								}

								if (ridestart == 0)
								{
									GetComponent<AudioSource> ().Pause ();
									flag = 0;
								}
								else if (ridestart == 1)
								{
									flag = 2;
								}
								else if (ridestart == 2)
								{
									GetComponent<AudioSource> ().Pause ();
									flag = 0;
								}
							}
							else if (transform.position.y > MaxPosition.y)
							{
								transform.position = new Vector3 (transform.position.x, MaxPosition.y - 0.0005f, transform.position.z);
								
								if (MoveSpeed2.y < 0.0f)
								{
									MoveSpeed.y = MoveSpeed2.y;
								}
								
								if (MoveSpeed2.y > 0.0f)
								{
									MoveSpeed.y = -MoveSpeed2.y;
								}

								if (ridestart == 0)
								{
									GetComponent<AudioSource> ().Pause ();
									flag = 0;
								}
								else if (ridestart == 1)
								{
									flag = 2;
								}
								else if (ridestart == 2)
								{
									GetComponent<AudioSource> ().Pause ();
									flag = 0;
								}
							}
						}
						
						// z軸.
						if (MoveSpeed2.z != 0.0f)
						{
							// 最小地点、最大地点を超えた時.
							if (transform.position.z < MinPosition.z)
							{
								transform.position = new Vector3 (transform.position.x, transform.position.y, MinPosition.z + 0.0005f);
								
								if (MoveSpeed2.z < 0.0f)
								{
									MoveSpeed.z = -MoveSpeed2.z;
								}
								
								if (MoveSpeed2.z > 0.0f)
								{
									MoveSpeed.z = MoveSpeed2.z;
								}

								if (ridestart == 0)
								{
									GetComponent<AudioSource> ().Pause ();
									flag = 0;
								}
								else if (ridestart == 1)
								{
									flag = 2;
								}
								else if (ridestart == 2)
								{
									GetComponent<AudioSource> ().Pause ();
									flag = 0;
								}
							}
							else if (transform.position.z > MaxPosition.z)
							{
								transform.position = new Vector3 (transform.position.x, transform.position.y, MaxPosition.z - 0.0005f);
								
								if (MoveSpeed2.z < 0.0f)
								{
									MoveSpeed.z = MoveSpeed2.z;
								}
								
								if (MoveSpeed2.z > 0.0f)
								{
									MoveSpeed.z = -MoveSpeed2.z;
								}

								if (ridestart == 0)
								{
									GetComponent<AudioSource> ().Pause ();
									flag = 0;
								}
								else if (ridestart == 1)
								{
									flag = 2;
								}
								else if (ridestart == 2)
								{
									GetComponent<AudioSource> ().Pause ();
									flag = 0;
								}
							}
						}
					}
					
					// 「0」待機中.
					if (flag == 0)
					{
						// This also runs in the same step a limit set flag to 0, so the platform
						// freezes at once: kinematic, with both velocities zeroed.
						GetComponent<Rigidbody> ().isKinematic = true;

						GetComponent<Rigidbody> ().velocity = new Vector3 (0.0f, 0.0f, 0.0f);
						GetComponent<Rigidbody> ().angularVelocity = new Vector3 (0.0f, 0.0f, 0.0f);

						if (ridestart == 0)
						{
							// Inside FixedUpdate, Time.deltaTime returns the fixed step, so wait
							// holds the time spent waiting; it must exceed interval, and the start
							// also needs Player_Controller.stageclearflag to be 0.
							wait += Time.deltaTime;

							if (wait > interval && Player_Controller.stageclearflag == 0)
							{
								flag = 1;
								wait = 0.0f;
								GetComponent<Rigidbody> ().isKinematic = false;
								GetComponent<AudioSource> ().UnPause ();
							}
						}
						else if (ridestart == 1)
						{
							// In mode 1 the timer only counts after a player touch has set
							// ridestart3.
							if (ridestart3 == true)
							{
								wait += Time.deltaTime;
								
								if (wait > interval && Player_Controller.stageclearflag == 0)
								{
									flag = 1;
									wait = 0.0f;
									GetComponent<Rigidbody> ().isKinematic = false;
									GetComponent<AudioSource> ().UnPause ();
								}
							}
						}
						else if (ridestart == 2)
						{
							if (ridestart2 == true)
							{
								wait += Time.deltaTime;
								
								if (wait > interval && Player_Controller.stageclearflag == 0)
								{
									flag = 1;
									wait = 0.0f;
									GetComponent<Rigidbody> ().isKinematic = false;
									GetComponent<AudioSource> ().UnPause ();
								}
							}
						}
					}
					// 「1」移動中を優先する.
					else
					{
						// 「1」移動中.
						if (flag == 1)
						{
							// Velocity is rewritten every step, so a MoveSpeed reversed by the
							// limit checks above takes effect in the same step.
							GetComponent<Rigidbody> ().velocity = new Vector3 (MoveSpeed.x, MoveSpeed.y, MoveSpeed.z);
							GetComponent<Rigidbody> ().angularVelocity = RotateSpeed;
						}
						// 「2」停止中.
						else if (flag == 2)
						{
							// The stopped platform is made kinematic and silent, and clearing
							// ridestart3 lets OnCollisionStay accept the next player touch.
							GetComponent<Rigidbody> ().isKinematic = true;

							GetComponent<AudioSource> ().Pause ();
							ridestart3 = false;
						}
					}
				}
			}
		}
	}

	void OnCollisionStay (Collision collision)
	{
		// ・・・Playerが来たら.
		if (flag == 1)
		{
			if (collision.collider.CompareTag ("Player"))
			{
				// While the platform moves and the player touches it, MoveSpeed3 gets 92.5% of its
				// velocity; for example, (4,0,0) becomes (3.7,0,0).
				MoveSpeed3 = GetComponent<Rigidbody> ().velocity;
				MoveSpeed3 *= 0.925f;
			}
		}
		else
		{
			// Otherwise the value decays by 0.75 per call for any collider, and because the field
			// is static, every platform instance changes the same value.
			MoveSpeed3 *= 0.75f;
		}

		// ステージスタートとぶつかって条件を満たす時のみ.
		if (ridestart == 1)
		{
			if (ridestart3 == false)
			{
				if (collision.collider.CompareTag ("Player"))
				{
					// A touch while idle arms the platform: flag 0 makes FixedUpdate count out
					// interval before the next trip.
					ridestart3 = true;
					flag = 0;
					GetComponent<Rigidbody> ().isKinematic = false;
					GetComponent<AudioSource> ().UnPause ();
				}
			}
		}
		// ステージスタートと止まっている時にぶつかって条件を満たす時のみ.
		else if (ridestart == 2)
		{
			// Because of the flag != 2 and ridestart2 checks, only the first player touch starts
			// the platform.
			if (collision.collider.CompareTag ("Player") && flag != 2 && ridestart2 == false)
			{
				flag = 0;
				GetComponent<Rigidbody> ().isKinematic = false;
				GetComponent<AudioSource> ().UnPause ();

				ridestart2 = true;
			}
		}
	}
	
	void OnCollisionExit (Collision collision)
	{
		// ・・・Playerが来たら.
		if (collision.collider.CompareTag ("Player"))
		{
			// Cleared when the player leaves, so no platform speed carries over.
			MoveSpeed3 = new Vector3 (0.0f, 0.0f, 0.0f);
		}
	}
}

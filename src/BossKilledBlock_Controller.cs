/*
 * Moves a block at a fixed velocity after a boss dies and stops it at the edge of a box. A boss
 * sets the static flag to 1. Update makes the body dynamic and moves flag to 2. FixedUpdate then
 * applies MoveSpeed every step. Update snaps each axis back inside MinPosition–MaxPosition and
 * makes the body kinematic.
 */
using UnityEngine;

public class BossKilledBlock_Controller : MonoBehaviour
{
    public Vector3 MoveSpeed;
    public Vector3 MinPosition;
    public Vector3 MaxPosition;
    /// <summary>
    /// States: 0 waiting, 1 release requested, 2 moving.
    /// </summary>
    public static int flag;

    // Start is called before the first frame update
    void Start()
    {
        // Reset here because the static survives scene loads.
        flag = 0;
    }

    void FixedUpdate()
    {
        if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0
            && Player_Controller.pauseflag == 0)
        {
            if (flag == 2)
            {
                // Applied every step, so MoveSpeed overrides gravity and collisions while the
                // block moves.
                GetComponent<Rigidbody>().velocity = MoveSpeed;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0
            && Player_Controller.pauseflag == 0)
        {
            if (flag == 1)
            {
                GetComponent<Rigidbody>().isKinematic = false;
                // Moving to 2 ensures release happens only once.
                flag = 2;
            }

            if (flag == 2)
            {
                if (this.transform.position.x < MinPosition.x)
                {
                    // The block lands 0.0005 inside the bound, so with MinPosition.x 0, x -0.01
                    // becomes 0.0005. Kinematic stops the velocity from moving it further.
                    this.transform.position = new Vector3(MinPosition.x + 0.0005f, this.transform.position.y, this.transform.position.z);
                    GetComponent<Rigidbody>().isKinematic = true;
                }
                else if (this.transform.position.x > MaxPosition.x)
                {
                    this.transform.position = new Vector3(MaxPosition.x - 0.0005f, this.transform.position.y, this.transform.position.z);
                    GetComponent<Rigidbody>().isKinematic = true;
                }

                if (this.transform.position.y < MinPosition.y)
                {
                    this.transform.position = new Vector3(this.transform.position.x, MinPosition.y + 0.0005f, this.transform.position.z);
                    GetComponent<Rigidbody>().isKinematic = true;
                }
                else if (this.transform.position.y > MaxPosition.y)
                {
                    this.transform.position = new Vector3(this.transform.position.x, MaxPosition.y - 0.0005f, this.transform.position.z);
                    GetComponent<Rigidbody>().isKinematic = true;
                }

                if (this.transform.position.z < MinPosition.z)
                {
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, MinPosition.z + 0.0005f);
                    GetComponent<Rigidbody>().isKinematic = true;
                }
                else if (this.transform.position.z > MaxPosition.z)
                {
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, MaxPosition.z - 0.0005f);
                    GetComponent<Rigidbody>().isKinematic = true;
                }
            }
        }
    }
}

/*
 * Destroys a projectile that touches the stage, a moveblock or a cannon-tagged object, or that
 * enters a cake or heart trigger.
 */
using UnityEngine;

public class CannonBall_Controller : MonoBehaviour
{
    /// <summary>
    /// OnCollisionStay runs on every physics step while contact lasts, so contact that began
    /// earlier still removes the ball.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        string cobj = collision.gameObject.name;
        string ctag = collision.gameObject.tag;
        if (cobj == "stage")
        {
            Destroy(this.gameObject);
        }
        else if (cobj == "moveblock")
        {
            Destroy(this.gameObject);
        }
        if (ctag == "cannon")
        {
            Destroy(this.gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        string TriggerObj = other.gameObject.name;
        if (TriggerObj == "cake")
        {
            Destroy(this.gameObject);
        }
        else if (TriggerObj == "heart")
        {
            Destroy(this.gameObject);
        }
    }
}

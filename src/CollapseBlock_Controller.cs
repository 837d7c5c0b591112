/*
 * Totals the time the player stays in contact, never resetting it, and once that passes col_limit
 * turns the Rigidbody non-kinematic so the block falls.
 */
using UnityEngine;

public class CollapseBlock_Controller : MonoBehaviour
{
	float col_time;			//パックマンが接触している時間
	public float col_limit; //機能を停止させる時間

    // Use this for initialization
    void Start()
    {
		col_time = 0.0f;
    }

	void OnCollisionStay(Collision collision)
	{
		if (collision.gameObject.CompareTag("Player"))
		{
			col_time += Time.deltaTime;

			if (col_time > col_limit)
			{
				this.GetComponent<Rigidbody>().isKinematic = false;
			}
		}
	}
}

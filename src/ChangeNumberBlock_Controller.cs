/*
 * Advances now_num by one for each player contact point whose normal.y exceeds 0.75, wrapping 9 to
 * 0 and showing obj_mat_num[now_num], so obj_mat_num needs ten materials.
 */
using UnityEngine;

public class ChangeNumberBlock_Controller : MonoBehaviour
{
	public int now_num;						//現在の数字
	public Material[] obj_mat_num;			//現在の数字のマテリアルを格納

    void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("Player"))
		{
			foreach (ContactPoint theContactPoint in collision.contacts)
			{
				if (theContactPoint.normal.y > 0.75f)
				{
					now_num++;
					if (now_num >= 10)
						now_num = 0;
					GetComponent<MeshRenderer>().material = obj_mat_num[now_num];
				}
			}
		}
	}
}

/*
 * Checks six number blocks when the player steps on this switch. If all six match, it hides the
 * switch, releases mb_obj and stays spent. Otherwise it hides the switch, releases the coppa4
 * enemy, and Update restores the switch after 2 s.
 */
using UnityEngine;

public class ChangeNumberBlockSwitchFinal_Controller : MonoBehaviour
{
    public AudioClip se_switch;
    public AudioClip se_ok;
    public AudioClip se_ng;
    public ChangeNumberBlock_Controller[] cnbc;
    float time;
    //1:通常時 2:数字合致 0:数字不一致
    int flag;
    public GameObject mb_obj;
    GameObject obj_coppa;

    void Start()
    {
        flag = 1;
        time = 0.0f;
        obj_coppa = GameObject.Find("coppa4");
    }

    void Update()
    {
        // Counts only in the failed state; after 2 s the switch is visible and usable again.
        if (flag == 0)
        {
            time += Time.deltaTime;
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
                // Needs at least six entries in cnbc, showing 9, 8, 6, 3, 9, 4 in order.
                if (cnbc[0].now_num == 9 && cnbc[1].now_num == 8 && cnbc[2].now_num == 6 && cnbc[3].now_num == 3 && cnbc[4].now_num == 9 && cnbc[5].now_num == 4)
                {
                    this.GetComponent<AudioSource>().PlayOneShot(this.se_switch, 2);
                    this.GetComponent<AudioSource>().PlayOneShot(this.se_ok, 2);
                    GetComponent<MeshRenderer>().enabled = false;
                    GetComponent<MeshCollider>().enabled = false;
                    mb_obj.GetComponent<Rigidbody>().isKinematic = false;
                    time = 0.0f;
                    // State 2 has no way back, so the switch stays hidden.
                    flag = 2;
                }
                else
                {
                    this.GetComponent<AudioSource>().PlayOneShot(this.se_switch, 2);
                    this.GetComponent<AudioSource>().PlayOneShot(this.se_ng, 2);
                    GetComponent<MeshRenderer>().enabled = false;
                    GetComponent<MeshCollider>().enabled = false;
                    obj_coppa.GetComponent<Rigidbody>().isKinematic = false;
                    // A wrong guess sets the enemy moving as well as dropping it.
                    obj_coppa.GetComponent<Enemy_Controller>().moveflag = 1;
                    time = 0.0f;
                    flag = 0;
                }
            }
        }
    }
}

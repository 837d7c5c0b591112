/*
 * Runs a spinning boss that starts moving diagonally and dies after enough ball hits. Update makes
 * the body dynamic once the stage starts and sizes the health gauge. FixedUpdate keeps the spin
 * going. On zero hp, Update plays the burst, freezes and hides the body, and raises
 * BossKilledBlock_Controller.flag and Player_Controller.timestopflag.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boss5_Controller : MonoBehaviour
{
    Vector3 movement;
    public static int killflag;
    float maxhp;
    float hp;
    float hp_f;
    GameObject hp_gauge;
    GameObject hp_gauge_all;
    GameObject hp_name;
    GameObject kill_effect;

    // Start is called before the first frame update
    void Start()
    {
        kill_effect = GameObject.Find("hugethorn_particle");
        killflag = 0;
        maxhp = 900.0f;
        hp = maxhp;
        hp_f = hp / maxhp;
        hp_gauge = GameObject.Find("Boss_HP_Gauge");
        hp_gauge_all = GameObject.Find("Boss_HP_Gauge_All");
        hp_name = GameObject.Find("Text_BossName");
        movement = new Vector3(3.0f, 0, 3.0f);
        // Sets only the starting push of 3 units on x and z; after that, physics moves the body.
        GetComponent<Rigidbody>().velocity = new Vector3(movement.x, 0, movement.z);
    }

    // Update is called once per frame
    void Update()
    {
        if (Player_Controller.stagestartflag == 1 && killflag == 0)
        {
            // Requires killflag 0, so it never undoes the freeze applied on death.
            GetComponent<Rigidbody>().isKinematic = false;
        }

        if (Player_Controller.stagestartflag == 1 && Player_Controller.stageclearflag == 0
            && Player_Controller.pauseflag == 0 && killflag == 0)
        {
            hp_f = hp / maxhp;
            // Clears pitch and roll each frame, leaving only the yaw of the spin FixedUpdate
            // applies.
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            hp_gauge.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, hp_f * 500);
            // The effect follows the boss, so the burst plays where it died.
            kill_effect.transform.position = transform.position;
        }

        // This check is outside the pause gate, so death is handled even while paused.
        if (hp <= 0 && killflag == 0)
        {
            kill_effect.GetComponent<ParticleSystem>().Play();
            killflag = 1;
            hp = 0.0f;
            hp_name.GetComponent<Text>().enabled = false;
            hp_gauge.GetComponent<RawImage>().enabled = false;
            hp_gauge_all.GetComponent<RawImage>().enabled = false;
            GetComponent<MeshRenderer>().enabled = false;
            GetComponent<SphereCollider>().enabled = false;
            GetComponent<Rigidbody>().isKinematic = true;
            GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().Stop();
            BossKilledBlock_Controller.flag = 1;
            Player_Controller.timestopflag = 1;
        }
    }

    void FixedUpdate()
    {
        if (Player_Controller.stagestartflag == 1 && Player_Controller.stageclearflag == 0
            && Player_Controller.pauseflag == 0 && killflag == 0)
        {
            GetComponent<Rigidbody>().angularVelocity = new Vector3(2.5f, 2.5f, 2.5f);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name == "ball" && killflag == 0)
        {
            if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0
            && Player_Controller.pauseflag == 0 && killflag == 0)
            {
                // 900 hp at 5 per hit takes 180 hits.
                hp = hp - 5.0f;
            }
            Destroy(collision.gameObject);
        }
    }
}

/*
 * Runs a spinning, colour-cycling boss: Boss5_Controller's pattern with 2000 hp, a 4.5-unit start
 * speed, and a light that fades out on death. Update sizes the gauge and shifts the emission and
 * light colour along the hue wheel. FixedUpdate keeps the spin going. On death, the boss also
 * makes the assigned boss_killedblock body dynamic before raising the shared static flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boss6_Controller : MonoBehaviour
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
    public Rigidbody boss_killedblock;
    /// <summary>
    /// Seconds of live play, used only as the phase of the colour cycle.
    /// </summary>
    float time;

    // Start is called before the first frame update
    void Start()
    {
        kill_effect = GameObject.Find("hugethorn_particle");
        killflag = 0;
        maxhp = 2000.0f;
        hp = maxhp;
        hp_f = hp / maxhp;
        hp_gauge = GameObject.Find("Boss_HP_Gauge");
        hp_gauge_all = GameObject.Find("Boss_HP_Gauge_All");
        hp_name = GameObject.Find("Text_BossName");
        movement = new Vector3(4.5f, 0, 4.5f);
        GetComponent<Rigidbody>().velocity = new Vector3(movement.x, 0, movement.z);
        time = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (Player_Controller.stagestartflag == 1 && killflag == 0)
        {
            // Requires killflag 0, so it leaves the body kinematic after death.
            GetComponent<Rigidbody>().isKinematic = false;
        }

        if (Player_Controller.stagestartflag == 1 && Player_Controller.stageclearflag == 0
            && Player_Controller.pauseflag == 0 && killflag == 0)
        {
            hp_f = hp / maxhp;
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            hp_gauge.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, hp_f * 500);
            kill_effect.transform.position = transform.position;

            // The hue is (sin(time)+1)/2, ranging 0 to 1 with a period of about 6.28 s: 0.5 at
            // time 0 and 1 at about 1.57 s.
            Color col = Color.HSVToRGB((Mathf.Sin(time) + 1) / 2, 1, 1);
            // Reading .material gives this renderer its own material copy, so the colour change
            // affects only this boss.
            GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", col);
            GetComponent<Light>().color = col;
            time += Time.deltaTime;
        }

        // Outside the pause gate, so this also runs while paused.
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
            GetComponent<Light>().enabled = false;
            // Releases the assigned body in addition to the flag set below.
            boss_killedblock.isKinematic = false;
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
                // 2000 hp at 5 per hit takes 400 hits.
                hp = hp - 5.0f;
            }
            Destroy(collision.gameObject);
        }
    }
}

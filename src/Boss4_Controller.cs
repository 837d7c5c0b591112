/*
 * Runs a boss that turns to face the player, shoots physics projectiles at them and dies after
 * enough hits. Update turns the timer and the health fraction into a shot request in beam_flag.
 * FixedUpdate spawns and launches the projectile and marks the request as served, and the next
 * Update returns it to idle. OnCollisionEnter lowers hp. Update then detects zero hp, hides the
 * boss and its gauge, and signals other scripts through their static flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boss4_Controller : MonoBehaviour
{
    float beam_time;
    /// <summary>
    /// Shot states: 0 idle, 1 light shot requested, 2 light shot fired, 3 heavy shot requested, 4
    /// heavy shot fired.
    /// </summary>
    int beam_flag;
    int beam_count;
    public AudioClip se_beam;
    GameObject obj_pacco;
    public Object obj_beam;
    /// <summary>
    /// Static, so other scripts can read it; Start resets it because a static keeps its value
    /// across scene loads.
    /// </summary>
    public static int killflag;
    float maxhp;
    float hp;
    float hp_f;
    GameObject hp_gauge;
    GameObject hp_gauge_all;
    GameObject hp_name;
    GameObject kill_effect;
    GameObject trans_huge_eye_ghost;

    // Start is called before the first frame update
    void Start()
    {
        beam_time = 0.0f;
        beam_flag = 0;
        beam_count = 0;
        killflag = 0;
        obj_pacco = GameObject.FindWithTag("Player");
        maxhp = 1100.0f;
        hp = maxhp;
        hp_f = hp / maxhp;
        hp_gauge = GameObject.Find("Boss_HP_Gauge");
        hp_gauge_all = GameObject.Find("Boss_HP_Gauge_All");
        hp_name = GameObject.Find("Text_BossName");
        kill_effect = GameObject.Find("huge-eye-ghost-ex_particle");
        trans_huge_eye_ghost = GameObject.Find("beam_gen");
    }

    // Update is called once per frame
    void Update()
    {
        if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0
            && Player_Controller.pauseflag == 0 && killflag == 0)
        {
            transform.LookAt(obj_pacco.transform);
            // Zeroing pitch and roll after LookAt keeps only the yaw, so the boss turns without
            // tilting toward the player.
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

            // The timer only advances once the player has used a cannon, so the boss holds fire
            // until then.
            if (Player_Controller.cannon_was_used == 1)
            {
                beam_time += Time.deltaTime;
            }

            hp_f = hp / maxhp;
            // The gauge is 500 wide at full health, so 550 of 1100 hp gives 250.
            hp_gauge.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, hp_f * 500);

            // The comparison is strict, so at exactly 550 hp (fraction 0.5) the fast phase begins,
            // after 110 hits.
            if (hp_f > 0.5f)
            {
                if (beam_flag == 0 && beam_time > 0.25f)
                {
                    beam_flag = 1;
                }
                else if (beam_flag == 2)
                {
                    beam_flag = 0;
                }
            }
            else
            {
                // Each shot needs more than 0.0625 s and a player at least 10 units away. Closer,
                // beam_flag stays 0 while beam_time keeps growing, so the shot fires as soon as
                // the player is far enough.
                if (beam_flag == 0 && beam_time > 0.0625f)
                {
                    if (Vector3.Distance(obj_pacco.transform.position, transform.position) >= 10.0f)
                    {
                        beam_flag = 3;
                    }
                    else
                    {
                        beam_flag = 0;
                    }
                }
                else if (beam_flag == 2 || beam_flag == 4)
                {
                    beam_flag = 0;
                }
            }

            // Runs once, because killflag becomes 1 and the whole body of Update requires 0.
            if (hp <= 0 && killflag == 0)
            {
                kill_effect.GetComponent<ParticleSystem>().Play();
                killflag = 1;
                hp = 0.0f;
                GetComponent<Light>().enabled = false;
                GetComponent<MeshRenderer>().enabled = false;
                hp_name.GetComponent<Text>().enabled = false;
                hp_gauge.GetComponent<RawImage>().enabled = false;
                hp_gauge_all.GetComponent<RawImage>().enabled = false;
                GetComponent<SphereCollider>().enabled = false;
                GetComponent<AudioSource>().enabled = false;
                GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().Stop();
                // Setting 1 starts the block's release in BossKilledBlock_Controller.
                BossKilledBlock_Controller.flag = 1;
                Player_Controller.timestopflag = 1;
            }
        }
    }

    void FixedUpdate()
    {
        if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0
            && Player_Controller.pauseflag == 0 && killflag == 0)
        {
            if (beam_flag == 1)
            {
                // The projectile is parented to beam_gen with worldPositionStays false. The added
                // CannonBall_Controller destroys it on contact with the stage and the other
                // objects it checks.
                GameObject obj_ball = (GameObject)Instantiate(obj_beam, trans_huge_eye_ghost.transform, false);
                obj_ball.name = "huge-eye-ghost-beam";
                obj_ball.AddComponent<Rigidbody>();
                obj_ball.GetComponent<Rigidbody>().useGravity = false;
                obj_ball.GetComponent<MeshRenderer>().enabled = true;
                obj_ball.AddComponent<SphereCollider>();
                obj_ball.AddComponent<CannonBall_Controller>();
                obj_ball.GetComponent<Rigidbody>().mass = 50.0f;
                obj_ball.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                float px = obj_pacco.transform.position.x - obj_ball.transform.position.x;
                float py = obj_pacco.transform.position.y - obj_ball.transform.position.y;
                float pz = obj_pacco.transform.position.z - obj_ball.transform.position.z;
                // Force scales with the offset to the player. With a 0.02 s step, a 10-unit offset
                // gives 10 × 1500 × 0.02 / 50 = 6 units per second.
                obj_ball.GetComponent<Rigidbody>().AddForce(px * 1500, py * 1500, pz * 1500);
                beam_flag = 2;
                beam_time = 0.0f;

                beam_count++;
                GetComponent<AudioSource>().PlayOneShot(se_beam);
                if (beam_count >= 20)
                {
                    beam_count = 0;
                    // After 20 shots, the timer starts at -5, so the next shot waits 5.25 s.
                    beam_time = -5.0f;
                }
            }
            else if (beam_flag == 3)
            {
                GameObject obj_ball = (GameObject)Instantiate(obj_beam, trans_huge_eye_ghost.transform, false);
                obj_ball.name = "huge-eye-ghost-beam";
                obj_ball.AddComponent<Rigidbody>();
                obj_ball.GetComponent<Rigidbody>().useGravity = false;
                obj_ball.GetComponent<MeshRenderer>().enabled = true;
                obj_ball.AddComponent<SphereCollider>();
                obj_ball.AddComponent<CannonBall_Controller>();
                obj_ball.GetComponent<Rigidbody>().mass = 2000.0f;
                obj_ball.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                float px = obj_pacco.transform.position.x - obj_ball.transform.position.x;
                float py = obj_pacco.transform.position.y - obj_ball.transform.position.y;
                float pz = obj_pacco.transform.position.z - obj_ball.transform.position.z;
                // The same example gives 10 × 200000 × 0.02 / 2000 = 20 units per second.
                obj_ball.GetComponent<Rigidbody>().AddForce(px * 200000, py * 200000, pz * 200000);
                beam_flag = 4;
                beam_time = 0.0f;

                beam_count++;
                GetComponent<AudioSource>().PlayOneShot(se_beam);
                if (beam_count >= 120)
                {
                    beam_count = 0;
                    beam_time = -10.0f;
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Balls are destroyed whenever the boss is alive, but they only cost 5 hp while play is
        // running, so 1100 hp takes 220 hits.
        if (collision.gameObject.name == "ball" && killflag == 0)
        {
            if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0
            && Player_Controller.pauseflag == 0 && killflag == 0)
            {
                hp = hp - 5.0f;
            }
            Destroy(collision.gameObject);
        }
    }
}

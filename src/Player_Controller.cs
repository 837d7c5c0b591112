/*
 * Drives the player ball in a stage-based Unity game. It turns keyboard input into speed, turning
 * and jump requests, applies them as rigidbody forces, places the camera, counts down the stage
 * timer, and handles pickups, hazards, keys, cannons, stage clear and miss. Each frame, Update
 * runs input, timer and end-of-stage logic, FixedUpdate applies physics, and LateUpdate moves the
 * camera, with nowspeed, add_rotation and jumpflag carrying values between them. The public static
 * flags stagestartflag, missflag, stageclearflag and pauseflag gate nearly every branch and can be
 * read by other scripts. Save data is loaded at start and written on clear or miss, but only in
 * normal play mode.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Player_Controller : MonoBehaviour
{
    private GameObject camera_obj;
    private GameObject timetext_obj;
    private GameObject stageno_obj;
    private GameObject caketext_obj;
    private GameObject keytext_obj;
    private GameObject keytext2_obj;
    private GameObject keytext3_obj;
    private GameObject stagecleartext_obj;
    private GameObject misstext_obj;
    private GameObject titletext_obj;
    private GameObject retry_obj;
    private GameObject nextstage_obj;
    private GameObject bossname_obj;
    private GameObject life_obj;
    private GameObject pause_obj;
    private GameObject pausecontrol_obj;
    private GameObject timefewtext_obj;
    /// <summary>
    /// Radius of the overlap sphere used to test for ground contact before a jump and on landing.
    /// </summary>
    private readonly float spherescale = 0.7f;
    /// <summary>
    /// Child index 1 of the player; its renderer gets the missface material when a miss happens.
    /// </summary>
    private Transform pacco_face;
    /// <summary>
    /// Root transform; pickups such as the balloon and a ridden cannon are parented to it so they
    /// move with the player.
    /// </summary>
    private Transform pacco_trans;
    public Material missface;
    public PhysicMaterial missphysic;
    /// <summary>
    /// Heading in degrees used to aim the movement force. While no miss is active, CameraProcess
    /// resets its y to the body's real yaw each frame.
    /// </summary>
    private Vector3 now_rotation;
    /// <summary>
    /// Per-frame turn input; y is clamped to ±10, decays toward 0, and is also applied as yaw
    /// torque.
    /// </summary>
    private Vector3 add_rotation;
    /// <summary>
    /// Forward drive value used as force along the heading; clamped to -42..84 and decayed toward 0
    /// each frame.
    /// </summary>
    private float nowspeed;
    private bool backcameraflag;
    /// <summary>
    /// Camera style, cycled 0→1→2→3→0 with C.
    /// </summary>
    private int cameramode;
    /// <summary>
    /// 0 = plenty of time, 1 = under 1800 ticks with the warning text shown, 2 = under 1500 ticks
    /// with the warning hidden again.
    /// </summary>
    private int timefewflag;
    /// <summary>
    /// Jump state: 0 grounded, 1 normal jump requested, 2 airborne, 3 big spring jump, 5 huge
    /// spring jump. Requests are set in Update or collision callbacks and consumed once in
    /// FixedUpdate.
    /// </summary>
    private int jumpflag;
    /// <summary>
    /// Seconds left before another ground jump is allowed; it must reach exactly 0 for Z to jump.
    /// </summary>
    private float jumptime;
    /// <summary>
    /// Number of active cake-tagged objects at start; collecting all of them clears the stage.
    /// </summary>
    private int cake_num;
    /// <summary>
    /// Static count of cakes taken, recomputed from how many cakes are still active.
    /// </summary>
    private static int cake_count;
    /// <summary>
    /// Cannons not yet ridden; when it reaches 0 and none is active, all cannons are restored.
    /// </summary>
    private int cannon_num;
    /// <summary>
    /// Cannon count at stage start, used as the restore loop bound.
    /// </summary>
    private int cannon_num_def;
    /// <summary>
    /// -1 = not on a belt; 0..3 = belt direction, read in PlayerMove and reset on every collision
    /// exit.
    /// </summary>
    private int beltconveyorflag;
    private int keynum;
    private int keynum2;
    private int keynum3;
    private int balloonflag;
    /// <summary>
    /// Life points 0..3, shown by shifting the life image's uvRect.x by a quarter per point.
    /// </summary>
    private int nowlife;
    /// <summary>
    /// Seconds of invulnerability left after a hit.
    /// </summary>
    private float damagecount;
    /// <summary>
    /// Static flags and counters are reset in GameInit because statics keep their values across
    /// scene loads; the counters run in ticks of 1/60 second.
    /// </summary>
    public static int stageclearflag;
    private float stageclearflagcount;
    public static int missflag;
    private float missflagcount;
    public static int stagestartflag;
    private float stagestartflagcount;
    /// <summary>
    /// Entered in seconds and converted in GameInit to ticks (60 per second), then counted down by
    /// TimerProcess.
    /// </summary>
    public float stagetime_f;
    /// <summary>
    /// Stage number. It indexes the title array as stageid - 1, selects the boss name at multiples
    /// of ten up to 60, and decides the next scene name.
    /// </summary>
    public int stageid;
    /// <summary>
    /// 0 = normal progression with saving; 1 = replaying a stage before the saved one, with no
    /// saving and every exit going to stage select.
    /// </summary>
    private int stageprocessmode;
    /// <summary>
    /// 1 while the player rides a cannon; blocks picking up another and enables firing.
    /// </summary>
    public static int cannonflag;
    public static int cannon_was_used;
    /// <summary>
    /// Chooses the cake look: 0 or less uses Cake1, 1 uses Cake2, 2 or more uses Cake3.
    /// </summary>
    public static int cakeid;
    /// <summary>
    /// 0 = running, 1 = paused, 2 = quitting to title (Tab no longer toggles).
    /// </summary>
    public static int pauseflag;
    /// <summary>
    /// While non-zero the countdown stops; this class only ever resets it to 0.
    /// </summary>
    public static int timestopflag;
    public Mesh Cake1;
    public Mesh Cake2;
    public Mesh Cake3;
    public Material Cake1_Mat;
    public Material Cake2_Mat;
    public Material Cake3_Mat;
    /// <summary>
    /// Seconds since the last cannon shot; a ball is fired once it reaches 0.1.
    /// </summary>
    private float cannon_count;
    /// <summary>
    /// Seconds since boarding the cannon; the ride ends after 5.
    /// </summary>
    private float cannon_count2;
    public Object ball;
    public AudioClip se_item;
    public AudioClip se_finish;
    public AudioClip se_jump;
    public AudioClip se_cannon;
    public AudioClip se_damage;
    public AudioClip se_fall;
    public AudioClip se_timeout;
    public AudioClip se_key;
    public AudioClip se_keyblock;
    /// <summary>
    /// Must list the scene's cannon-tagged objects in the first entries. Because cannon_pos and
    /// cannon_angle hold 8 entries, a stage needs at most 8 tagged cannons.
    /// </summary>
    public GameObject[] cannon = new GameObject[8];
    private readonly Vector3[] cannon_pos = new Vector3[8];
    private readonly Vector3[] cannon_angle = new Vector3[8];
    /// <summary>
    /// The cannon currently being ridden; balls spawn from its first child.
    /// </summary>
    private GameObject cannon_now_go;

    // Start is called before the first frame update
    private void Start()
    {
        GameInit();
    }

    // Update is called once per frame
    private void Update()
    {
        // Input runs first, so the pause state and the values FixedUpdate consumes reflect this
        // frame's keys.
        PlayerControl();
        TimerProcess();
        OtherProcess();
    }

    private void FixedUpdate()
    {
        // Forces are applied in the physics step so their strength does not depend on frame rate.
        PlayerMove();
    }

    private void LateUpdate()
    {
        // The camera is placed after movement so it follows the body's final position for the
        // frame.
        CameraProcess();
    }

    private void GameInit()
    {
        //セーブデータ読み込み
        SaveData_Controller.LoadSaveData();

        //カメラなどゲーム上のオブジェクトを取得
        camera_obj = GameObject.Find("Main Camera");
        // Lookups by object name. The key texts may be missing in a stage, which is why they are
        // null-checked below; the other objects are used without checks.
        caketext_obj = GameObject.Find("Text_Cake");
        timetext_obj = GameObject.Find("Text_Time");
        keytext_obj = GameObject.Find("Text_Key");
        keytext2_obj = GameObject.Find("Text_Key2");
        keytext3_obj = GameObject.Find("Text_Key3");
        stagecleartext_obj = GameObject.Find("Text_StageClear");
        stageno_obj = GameObject.Find("Text_Stage");
        misstext_obj = GameObject.Find("Text_Miss");
        titletext_obj = GameObject.Find("Text_StageTitle");
        retry_obj = GameObject.Find("Text_Retry");
        nextstage_obj = GameObject.Find("Text_NextStage");
        bossname_obj = GameObject.Find("Text_BossName");
        pause_obj = GameObject.Find("Text_Pause");
        pausecontrol_obj = GameObject.Find("Text_PauseControl");
        timefewtext_obj = GameObject.Find("Text_TimeFew");
        life_obj = GameObject.Find("RawImage_Life");
        pacco_face = transform.GetChild(1);
        pacco_trans = transform.root;

        //ステージ情報
        stageno_obj.GetComponent<Text>().text = Language_Controller.msd_stage + stageid.ToString("D");
        stagecleartext_obj.GetComponent<Text>().text = Language_Controller.msd_stageclear;
        // The guard keeps stage 0 from indexing the title array at -1; that stage keeps the title
        // text set in the scene.
        if (stageid >= 1)
        {
            titletext_obj.GetComponent<Text>().text = Language_Controller.msd_stagetitle[stageid - 1];
        }

        timefewtext_obj.GetComponent<Text>().text = Language_Controller.msd_timelimitfew;

        // keynum is still its default 0 here, so each counter that exists starts out showing zero.
        if (keytext_obj != null)
        {
            keytext_obj.GetComponent<Text>().text = Language_Controller.msd_key + keynum.ToString("D");
        }

        if (keytext2_obj != null)
        {
            keytext2_obj.GetComponent<Text>().text = Language_Controller.msd_key2 + keynum2.ToString("D");
        }

        if (keytext3_obj != null)
        {
            keytext3_obj.GetComponent<Text>().text = Language_Controller.msd_key3 + keynum3.ToString("D");
        }

        //ステージプレイモードの設定
        if (TitleScene_Controller._stageplaymode == 0)
        {
            stageprocessmode = 0;
        }

        if (TitleScene_Controller._stageplaymode == 1)
        {
            // A stage below the saved progress is a replay, which disables saving and next-stage
            // flow.
            if (stageid < SaveData_Controller.save_nowstage)
            {
                stageprocessmode = 1;
            }
            else
            {
                stageprocessmode = 0;
            }
        }

        //リトライなどテキスト設定
        if (stageprocessmode == 0)
        {
            // Stages up to 59 offer a next stage; stage 60 shows the all-clear message instead.
            if (stageid <= 59)
            {
                nextstage_obj.GetComponent<Text>().text = Language_Controller.msd_nextstage;
            }
            else
            {
                nextstage_obj.GetComponent<Text>().text = Language_Controller.msd_nextallstageclear;
            }

            retry_obj.GetComponent<Text>().text = Language_Controller.msd_retry;
        }
        else
        {
            // In replay mode both the clear and miss prompts lead back to stage select.
            nextstage_obj.GetComponent<Text>().text = Language_Controller.msd_stageselectback;
            retry_obj.GetComponent<Text>().text = Language_Controller.msd_stageselectback;
        }

        pause_obj.GetComponent<Text>().text = Language_Controller.msd_pause;
        pausecontrol_obj.GetComponent<Text>().text = Language_Controller.msd_pause_control;

        //ボスの名前
        if (GameObject.Find("Text_BossName") && stageid == 10)
        {
            bossname_obj.GetComponent<Text>().text = Language_Controller.msd_hugecoppa;
        }
        else if (GameObject.Find("Text_BossName") && stageid == 20)
        {
            bossname_obj.GetComponent<Text>().text = Language_Controller.msd_hugecoppaex;
        }
        else if (GameObject.Find("Text_BossName") && stageid == 30)
        {
            bossname_obj.GetComponent<Text>().text = Language_Controller.msd_hugeeyeghost;
        }
        else if (GameObject.Find("Text_BossName") && stageid == 40)
        {
            bossname_obj.GetComponent<Text>().text = Language_Controller.msd_hugeeyeghostex;
        }
        else if (GameObject.Find("Text_BossName") && stageid == 50)
        {
            bossname_obj.GetComponent<Text>().text = Language_Controller.msd_hugethorn;
        }
        else if (GameObject.Find("Text_BossName") && stageid == 60)
        {
            bossname_obj.GetComponent<Text>().text = Language_Controller.msd_hugethornex;
        }
        //ケーキ数を調べる
        GameObject[] tmpobjchk = GameObject.FindGameObjectsWithTag("cake");
        cake_num = tmpobjchk.Length;

        //ケーキの見た目変更
        for (int i = 0; i < cake_num; i++)
        {
            // cakeid is static, so the chosen cake look persists across stage loads.
            if (cakeid <= 0)
            {
                tmpobjchk[i].GetComponent<MeshFilter>().mesh = Cake1;
                tmpobjchk[i].GetComponent<MeshRenderer>().material = Cake1_Mat;
            }
            else if (cakeid == 1)
            {
                tmpobjchk[i].GetComponent<MeshFilter>().mesh = Cake2;
                tmpobjchk[i].GetComponent<MeshRenderer>().material = Cake2_Mat;
            }
            else if (cakeid >= 2)
            {
                tmpobjchk[i].GetComponent<MeshFilter>().mesh = Cake3;
                tmpobjchk[i].GetComponent<MeshRenderer>().material = Cake3_Mat;
            }
        }

        // 大砲の数を調べる
        cannon_num = GameObject.FindGameObjectsWithTag("cannon").Length;
        cannon_num_def = cannon_num;

        //大砲の座標を調べる
        for (int i = 0; i < cannon_num; i++)
        {
            cannon_pos[i] = cannon[i].transform.position;
            cannon_angle[i] = cannon[i].transform.eulerAngles;
        }

        //ステージはまだ始まっていない
        stagestartflag = 0;
        stagestartflagcount = 0f;
        stageclearflag = 0;
        stageclearflagcount = 0f;
        timestopflag = 0;

        //携帯用フラグクリア
        PlayerRemake_Controller.missflag = 0;
        PlayerRemake_Controller.stagestartflag = 0;
        PlayerRemake_Controller.stageclearflag = 0;
        PlayerRemake_Controller.pauseflag = 0;

        //ミスはまだしていない
        missflag = 0;
        missflagcount = 0f;

        //ジャンプは殆どしていない
        jumpflag = 0;
        jumptime = 0f;

        //後ろカメラモードはOFF
        backcameraflag = false;
        cameramode = 0;

        //大砲フラグはOFF
        cannonflag = 0;
        cannon_was_used = 0;
        pauseflag = 0;
        keynum = 0;
        keynum2 = 0;
        keynum3 = 0;
        balloonflag = 0;

        //動く足場の移動量をリセット
        MoveObject_Controller.MoveSpeed3 = Vector3.zero;
        MoveObject2_Controller.MoveSpeed3 = Vector3.zero;

        //アニメーションのオフ
        GetComponent<Animator>().enabled = false;

        //タイムの計算＆表示
        stagetime_f *= 60;
        stagetime_f += 59f;
        // Because the unit is a tick, dividing by 3600 gives whole minutes and (/60)%60 gives
        // seconds.
        var _stagetime_minute = (int)stagetime_f / 3600;
        var _stagetime_second = ((int)stagetime_f / 60) % 60;
        timetext_obj.GetComponent<Text>().text = Language_Controller.msd_time + _stagetime_minute.ToString("D2") + ":" + _stagetime_second.ToString("D2");

        timefewflag = 0;
        // A stage entered with 29 seconds or less (1799 ticks) starts with faster music. It sets
        // timefewflag to 1 here, so TimerProcess never shows the warning text for it.
        if (stagetime_f <= 1800f && timefewflag == 0)
        {
            timefewflag = 1;
            GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().pitch = 1.25f;
        }

        //ケーキを取った数は０
        cake_count = 0;
        caketext_obj.GetComponent<Text>().text = Language_Controller.msd_cake + cake_count.ToString("D") + "/" + cake_num.ToString("D");

        //大砲玉生成の時間は０
        cannon_count = 0f;
        cannon_count2 = 0f;

        // -1 means no belt is under the player.
        beltconveyorflag = -1;

        //ライフ設定
        nowlife = SaveData_Controller.save_nowlife;
        var tmprect = life_obj.GetComponent<RawImage>().uvRect;
        tmprect.x = nowlife / 4.0f;
        life_obj.GetComponent<RawImage>().uvRect = tmprect;

        damagecount = 0f;
    }

    //接触判定
    private void Collision(Collision collision)
    {
        // Pickups, hazards and springs act only during live, unpaused play.
        if (missflag == 0 && stagestartflag == 1 && stageclearflag == 0 && pauseflag == 0)
        {
            // Velocity is read once before the checks below, which use it to decide whether a
            // spring fires.
            var tmpvel = GetComponent<Rigidbody>().velocity;
            //何かの足場とぶつかっている場合
            if (collision.gameObject.name == "spring_jump")
            {
                // A spring fires only while grounded or descending; FixedUpdate then applies the
                // big impulse. Enter and Exit skip springs, so only OnCollisionStay gets here.
                if ((jumpflag == 2 || jumpflag == 0) && tmpvel.y <= 0.01f)
                {
                    jumpflag = 3; //着地時にジャンプしている＝大ジャンプ
                }
            }

            if (collision.gameObject.name == "spring_jump2")
            {
                if ((jumpflag == 2 || jumpflag == 0) && tmpvel.y <= 0.01f)
                {
                    jumpflag = 5; //着地時にジャンプしている＝特大ジャンプ
                }
            }

            // Damage ignores calls during its 1-second invulnerability, so staying in contact does
            // not drain every life at once.
            if (collision.gameObject.CompareTag("enemy") || collision.gameObject.CompareTag("enemy2"))
            {
                Damage();
            }

            if (collision.gameObject.CompareTag("ball2") || collision.gameObject.name == "huge-eye-ghost-beam")
            {
                Damage();
            }

            if (collision.gameObject.CompareTag("beam"))
            {
                Damage();
            }

            if (collision.gameObject.name == "hugecoppa" ||
                collision.gameObject.name == "huge-eye-ghost" ||
                collision.gameObject.name == "huge-eye-ghost-ex" ||
                collision.gameObject.name == "hugethorn" ||
                collision.gameObject.name == "hugethornex")
            {
                Damage();
            }

            // The belt flag is cleared again in OnCollisionExit whenever any contact ends.
            if (collision.gameObject.name == "beltconveyor_n")
            {
                beltconveyorflag = 0;
            }
            else if (collision.gameObject.name == "beltconveyor_s")
            {
                beltconveyorflag = 1;
            }
            else if (collision.gameObject.name == "beltconveyor_w")
            {
                beltconveyorflag = 2;
            }
            else if (collision.gameObject.name == "beltconveyor_e")
            {
                beltconveyorflag = 3;
            }

            // The balloon attaches 0.75 above the root; balloonflag keeps it from being
            // re-parented on later contacts and enables balloon jumps.
            if (collision.gameObject.name == "balloon_player" && balloonflag == 0)
            {
                collision.gameObject.transform.parent = pacco_trans;
                collision.gameObject.transform.localPosition = new Vector3(0, 0.75f, 0);
                collision.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                balloonflag = 1;
            }

            // Magma or poison empties the life bar and calls Miss type 0; the damage sound plays
            // after Miss has run.
            if (collision.gameObject.name == "magma" || collision.gameObject.name == "poison") //熱い!!
            {
                if (missflag == 0)
                {
                    nowlife = 0;
                    var tmprect = life_obj.GetComponent<RawImage>().uvRect;
                    tmprect.x = nowlife / 4.0f;
                    life_obj.GetComponent<RawImage>().uvRect = tmprect;
                    Miss(0);
                    GetComponent<AudioSource>().PlayOneShot(se_damage);
                }
            }

            // Each key object is destroyed on touch and adds one to its matching counter.
            if (collision.gameObject.CompareTag("key"))
            {
                keynum++;
                Destroy(collision.gameObject);
                if (keytext_obj != null)
                {
                    keytext_obj.GetComponent<Text>().text = Language_Controller.msd_key + keynum.ToString("D");
                }
                GetComponent<AudioSource>().PlayOneShot(se_key);
            }

            if (collision.gameObject.CompareTag("key2"))
            {
                keynum2++;
                Destroy(collision.gameObject);
                if (keytext2_obj != null)
                {
                    keytext2_obj.GetComponent<Text>().text = Language_Controller.msd_key2 + keynum2.ToString("D");
                }
                GetComponent<AudioSource>().PlayOneShot(se_key);
            }

            if (collision.gameObject.CompareTag("key3"))
            {
                keynum3++;
                Destroy(collision.gameObject);
                if (keytext3_obj != null)
                {
                    keytext3_obj.GetComponent<Text>().text = Language_Controller.msd_key3 + keynum3.ToString("D");
                }
                GetComponent<AudioSource>().PlayOneShot(se_key);
            }

            // A key block opens only if at least one matching key is held and uses one up; with
            // none it stays solid.
            if (collision.gameObject.CompareTag("keyblock") && keynum >= 1)
            {
                keynum--;
                Destroy(collision.gameObject);
                if (keytext_obj != null)
                {
                    keytext_obj.GetComponent<Text>().text = Language_Controller.msd_key + keynum.ToString("D");
                }
                GetComponent<AudioSource>().PlayOneShot(se_keyblock);
            }

            if (collision.gameObject.CompareTag("keyblock2") && keynum2 >= 1)
            {
                keynum2--;
                Destroy(collision.gameObject);
                if (keytext2_obj != null)
                {
                    keytext2_obj.GetComponent<Text>().text = Language_Controller.msd_key2 + keynum2.ToString("D");
                }
                GetComponent<AudioSource>().PlayOneShot(se_keyblock);
            }

            if (collision.gameObject.CompareTag("keyblock3") && keynum3 >= 1)
            {
                keynum3--;
                Destroy(collision.gameObject);
                if (keytext3_obj != null)
                {
                    keytext3_obj.GetComponent<Text>().text = Language_Controller.msd_key3 + keynum3.ToString("D");
                }
                GetComponent<AudioSource>().PlayOneShot(se_keyblock);
            }
        }

        // After a miss, touching magma or poison throws the body up at speed 20 with random spin.
        // It repeats on each contact callback while touching.
        if (missflag >= 1 && stagestartflag == 1 && stageclearflag == 0 && pauseflag == 0)
        {
            if (collision.gameObject.name == "magma" || collision.gameObject.name == "poison") //落ちる演出
            {
                GetComponent<Rigidbody>().velocity = Vector3.up * 20f;
                GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-2000f, 2000f), Random.Range(-2000f, 2000f), Random.Range(-2000f, 2000f)));
            }
        }
    }

    //トリガー判定
    private void CollisionT(Collider other)
    {
        // Trigger pickups work only during live, unpaused play.
        if (missflag == 0 && stagestartflag == 1 && stageclearflag == 0 && pauseflag == 0)
        {
            if (other.gameObject.CompareTag("cake"))
            {
                other.gameObject.SetActive(false);
                // The total is recomputed from the cakes still active rather than incremented, so
                // repeated trigger calls cannot count a cake twice. Example: 5 cakes with 2 left
                // gives 3.
                cake_count = 0;
                cake_count = cake_num - GameObject.FindGameObjectsWithTag("cake").Length;
                caketext_obj.GetComponent<Text>().text = Language_Controller.msd_cake + cake_count.ToString("D") + "/" + cake_num.ToString("D");
                GetComponent<AudioSource>().PlayOneShot(se_item);
            }

            if (other.gameObject.name == "heart")
            {
                other.gameObject.SetActive(false);
                // A heart refills to the full 3 lives rather than adding one.
                nowlife = 3;
                var tmprect = life_obj.GetComponent<RawImage>().uvRect;
                tmprect.x = nowlife / 4.0f;
                life_obj.GetComponent<RawImage>().uvRect = tmprect;
                GetComponent<AudioSource>().PlayOneShot(se_item);
            }

            // The cannon is parented 1.3 above the player and made solid by switching off its
            // trigger, which together with cannonflag stops it being picked up again.
            if (other.gameObject.CompareTag("cannon") && cannonflag == 0)
            {
                cannon_now_go = other.gameObject;
                other.gameObject.transform.parent = pacco_trans;
                other.gameObject.transform.localPosition = new Vector3(0, 1.3f, 0);
                other.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                cannon_was_used = 1;
                cannonflag = 1;
                cannon_num--;
                other.gameObject.GetComponent<BoxCollider>().isTrigger = false;
                GetComponent<AudioSource>().PlayOneShot(se_item);
            }
        }
    }

    //接触ロード
    private void OnCollisionExit(Collision collision)
    {
        // Springs are left out of Enter and Exit so they launch only from Stay. The belt flag is
        // cleared after every exit, whatever object was left.
        if (collision.gameObject.name != "spring_jump" && collision.gameObject.name != "spring_jump2")
        {
            Collision(collision);
        }

        beltconveyorflag = -1;
    }

    private void OnCollisionStay(Collision collision)
    {
        // Every ongoing contact runs the full collision logic each physics step.
        Collision(collision);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name != "spring_jump" && collision.gameObject.name != "spring_jump2")
        {
            Collision(collision);
        }
    }

    //トリガーロード
    private void OnTriggerExit(Collider other)
    {
        // All three trigger events run the same pickup logic; deactivating a picked item stops
        // further calls for it.
        CollisionT(other);
    }

    private void OnTriggerStay(Collider other)
    {
        CollisionT(other);
    }

    private void OnTriggerEnter(Collider other)
    {
        CollisionT(other);
    }

    private void PlayerControl()
    {
        // Holding Q with 1–4 selects quality levels 0–3; this works in any game state, including
        // pause.
        if (Input.GetKey(KeyCode.Q) && Input.GetKey(KeyCode.Alpha1))
        {
            QualitySettings.SetQualityLevel(0, true);
        }

        if (Input.GetKey(KeyCode.Q) && Input.GetKey(KeyCode.Alpha2))
        {
            QualitySettings.SetQualityLevel(1, true);
        }

        if (Input.GetKey(KeyCode.Q) && Input.GetKey(KeyCode.Alpha3))
        {
            QualitySettings.SetQualityLevel(2, true);
        }

        if (Input.GetKey(KeyCode.Q) && Input.GetKey(KeyCode.Alpha4))
        {
            QualitySettings.SetQualityLevel(3, true);
        }

        // The pause handling is not gated by pauseflag, so Tab and Q still work while paused.
        if (missflag == 0 && stagestartflag == 1 && stageclearflag == 0)
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // XOR toggles between 0 and 1; at 2 (quitting) Tab is ignored. A timeScale of 0
                // freezes deltaTime-based timers while Update keeps reading input.
                if (pauseflag < 2)
                {
                    pauseflag ^= 1;
                    if (!GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().isPlaying)
                    {
                        GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
                    }
                }

                if (pauseflag == 1)
                {
                    pause_obj.GetComponent<Text>().enabled = true;
                    pausecontrol_obj.GetComponent<Text>().enabled = true;
                    GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().volume = 0.25f;
                    Time.timeScale = 0;
                }
                else if (pauseflag == 0)
                {
                    pause_obj.GetComponent<Text>().enabled = false;
                    pausecontrol_obj.GetComponent<Text>().enabled = false;
                    GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().volume = 1f;
                    Time.timeScale = 1;
                }
            }

            // Quitting restores timeScale to 1 so the fade to the title scene can run.
            if (pauseflag == 1 && Input.GetKeyDown(KeyCode.Q))
            {
                pauseflag = 2;
                pause_obj.GetComponent<Text>().enabled = false;
                pausecontrol_obj.GetComponent<Text>().enabled = false;
                Time.timeScale = 1;
                Fade_Controller.next_scene_id = "titlescreen";
                Fade_Controller.fade_flag = 2;

                if (!GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().isPlaying)
                {
                    GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
                }
            }
        }

        if (missflag == 0 && stagestartflag == 1 && stageclearflag == 0 && pauseflag == 0)
        {
            // Rates are per 1/60-second tick and scaled by deltaTime*60 so they stay the same at
            // any frame rate.
            if (Input.GetKey(KeyCode.UpArrow))
            {
                nowspeed += 8.4f * Time.deltaTime * 60;
            }

            if (Input.GetKey(KeyCode.DownArrow))
            {
                nowspeed -= 4.2f * Time.deltaTime * 60;
            }

            // Turning adds to add_rotation, which is clamped to ±10 and then decays by one per
            // tick below.
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                add_rotation.y -= 3f * Time.deltaTime * 60;
            }

            if (Input.GetKey(KeyCode.RightArrow))
            {
                add_rotation.y += 3f * Time.deltaTime * 60;
            }

            // The else pairs with the balloonflag test, not with the key test. With a balloon, Z
            // jumps any time, without the ground check or cooldown.
            if (Input.GetKeyDown(KeyCode.Z))
                if (balloonflag == 0)
                {
                    // A ground jump needs the ground sphere to touch a collider other than the
                    // player's own and the 0.33-second cooldown to have run out.
                    if (jumpflag == 0 && Physics.OverlapSphere(transform.position, spherescale).Any(c => c.gameObject != gameObject) && jumptime == 0)
                    {
                        jumpflag = 1; //普通にジャンプ
                        jumptime = 0.33f;
                        GetComponent<AudioSource>().PlayOneShot(se_jump);
                    }
                }
                else
                {
                    jumpflag = 1; //風船プレイヤーでジャンプ
                    GetComponent<AudioSource>().PlayOneShot(se_jump);
                }

            // Camera style cycles through four modes, wrapping back to 0.
            if (Input.GetKeyDown(KeyCode.C))
            {
                cameramode++;
                if (cameramode > 3)
                {
                    cameramode = 0;
                }
            }

            // The rear view lasts only while X is held.
            backcameraflag = false;
            if (Input.GetKey(KeyCode.X))
            {
                backcameraflag = true;
            }

            // Zeroing pitch and roll each frame keeps the body upright and turning only about y
            // during play.
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        }
        else
        {
            backcameraflag = false; //クリアしたらＸキー効かない
        }

        // The cooldown is clamped at 0 because the jump test needs jumptime == 0 exactly.
        jumptime -= Time.deltaTime;
        if (jumptime <= 0f)
        {
            jumptime = 0f;
        }

        // A downward speed while grounded marks the player as airborne, so walking off a ledge
        // also blocks jumping until landing.
        if (GetComponent<Rigidbody>().velocity.y < -0.000005f && jumpflag == 0)
        {
            jumpflag = 2; //ジャンプ中
        }

        // Landing is detected when the ground sphere touches any collider other than the player's
        // own.
        if (jumpflag == 2 && Physics.OverlapSphere(transform.position, spherescale).Any(c => c.gameObject != gameObject))
        {
            jumpflag = 0; //ジャンプ終了（着地済）
        }

        // Turn input is clamped first, then decays by one per tick toward 0, so releasing the key
        // stops the turn within about 10 ticks.
        if (add_rotation.y > 10)
        {
            add_rotation.y = 10;
        }
        else if (add_rotation.y < -10)
        {
            add_rotation.y = -10;
        }

        if (add_rotation.y > 0)
        {
            add_rotation.y -= Time.deltaTime * 60;
            if (add_rotation.y <= 0)
            {
                add_rotation.y = 0;
            }
        }
        else if (add_rotation.y < 0)
        {
            add_rotation.y += Time.deltaTime * 60;
            if (add_rotation.y >= 0)
            {
                add_rotation.y = 0;
            }
        }

        // Clamping comes before the decay. At 60 fps, holding Up adds 8.4 and the decay removes 5,
        // so the speed tops out at 84 - 5 = 79.
        if (nowspeed > 84)
        {
            nowspeed = 84;
        }
        else if (nowspeed < -42)
        {
            nowspeed = -42;
        }

        if (nowspeed > 0f)
        {
            nowspeed -= Time.deltaTime * 60 * 5;
            if (nowspeed <= 0f)
            {
                nowspeed = 0f;
            }
        }
        else if (nowspeed < 0f)
        {
            nowspeed += Time.deltaTime * 60 * 2.5f;
            if (nowspeed >= 0f)
            {
                nowspeed = 0f;
            }
        }

        // While no miss is active, CameraProcess replaces now_rotation.y with the body's actual
        // yaw in LateUpdate, so the heading follows the rotation that the torque produces.
        now_rotation += add_rotation;

        //強制ミス処理
        var tmppos = transform.position;
        // Dropping below y = -5 empties the life bar and counts as a fall miss.
        if (missflag == 0 && stagestartflag == 1 && stageclearflag == 0 && tmppos.y < -5f)
        {
            nowlife = 0;
            var tmprect = life_obj.GetComponent<RawImage>().uvRect;
            tmprect.x = nowlife / 4.0f;
            life_obj.GetComponent<RawImage>().uvRect = tmprect;
            Miss(1); //落ちた
        }

        //ダメージ
        if (damagecount > 0f)
        {
            damagecount -= Time.deltaTime;
            if (damagecount <= 0)
            {
                damagecount = 0f;
            }
        }

        // Clamps the position to a box of ±5000 on x and z and -500..10000 on y, written back
        // every frame.
        if (tmppos.x < -5000f)
        {
            tmppos.x = -5000f;
        }

        if (tmppos.x > 5000f)
        {
            tmppos.x = 5000f;
        }

        if (tmppos.y < -500f)
        {
            tmppos.y = -500f;
        }

        if (tmppos.y > 10000f)
        {
            tmppos.y = 10000f;
        }

        if (tmppos.z < -5000f)
        {
            tmppos.z = -5000f;
        }

        if (tmppos.z > 5000)
        {
            tmppos.z = 5000f;
        }

        transform.position = tmppos;
    }

    private void PlayerMove()
    {
        // Input-driven forces apply only during live, unpaused play.
        if (missflag == 0 && stagestartflag == 1 && stageclearflag == 0 && pauseflag == 0)
        {
            // Rad2Deg is degrees per radian. The heading in degrees becomes a world-space push
            // along x and z.
            GetComponent<Rigidbody>().AddForce(Mathf.Sin(now_rotation.y / Mathf.Rad2Deg) * nowspeed, 0,
                Mathf.Cos(now_rotation.y / Mathf.Rad2Deg) * nowspeed);

            // Moving-platform drift is added at one fifteenth, then horizontal velocity loses 5%
            // each physics step. The damping balances the drive force and caps the top speed.
            GetComponent<Rigidbody>().velocity += (MoveObject_Controller.MoveSpeed3 + MoveObject2_Controller.MoveSpeed3) / 15;
            GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x * 0.95f,
                GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z * 0.95f);
            // Turning comes from torque. Angular velocity is limited to yaw and loses 10% each
            // step, so the spin settles quickly.
            GetComponent<Rigidbody>().AddTorque(0f, add_rotation.y, 0f);
            GetComponent<Rigidbody>().angularVelocity = new Vector3(0, GetComponent<Rigidbody>().angularVelocity.y * 0.9f, 0);

            // Belts push with a 1.5 impulse every physics step while the flag is set.
            if (beltconveyorflag == 0)
            {
                GetComponent<Rigidbody>().AddForce(0, 0, 1.5f, ForceMode.Impulse);
            }

            if (beltconveyorflag == 1)
            {
                GetComponent<Rigidbody>().AddForce(0, 0, -1.5f, ForceMode.Impulse);
            }

            if (beltconveyorflag == 2)
            {
                GetComponent<Rigidbody>().AddForce(-1.5f, 0, 0, ForceMode.Impulse);
            }

            if (beltconveyorflag == 3)
            {
                GetComponent<Rigidbody>().AddForce(1.5f, 0, 0, ForceMode.Impulse);
            }

            // Each jump request applies its impulse (8, 16 or 32) once and then becomes airborne
            // state 2, so it cannot repeat.
            if (jumpflag == 1) //普通
            {
                GetComponent<Rigidbody>().AddForce(0, 8f, 0, ForceMode.Impulse);
                jumpflag = 2;
            }

            if (jumpflag == 3) //大ジャンプ
            {
                GetComponent<AudioSource>().PlayOneShot(se_jump);
                GetComponent<Rigidbody>().AddForce(0, 16f, 0, ForceMode.Impulse);
                jumpflag = 2;
            }

            if (jumpflag == 5) //特大ジャンプ
            {
                GetComponent<AudioSource>().PlayOneShot(se_jump, 2f);
                GetComponent<Rigidbody>().AddForce(0, 32f, 0, ForceMode.Impulse);
                jumpflag = 2;
            }

            // With the balloon, upward speed is capped at 10, so repeated Z jumps cannot keep
            // speeding the player up.
            if (balloonflag == 1)
            {
                var tmpvel = GetComponent<Rigidbody>().velocity;

                if (tmpvel.y > 10f)
                {
                    tmpvel.y = 10f;
                }

                GetComponent<Rigidbody>().velocity = tmpvel;
            }

            //パッコの足の速さ調節
            GetComponent<Animator>().speed = Mathf.Abs(GetComponent<Rigidbody>().velocity.magnitude * 2) + 0.005f;

            //大砲に乗っている＆大砲の準備ができた場合
            if (cannonflag == 1)
            {
                if (cannon_count >= 0.1f)
                {
                    var go = (GameObject)Instantiate(ball,
                        cannon_now_go.transform.GetChild(0), false);
                    go.name = "ball";
                    go.tag = "ball";
                    go.AddComponent<CannonBall_Controller>();
                    go.AddComponent<Rigidbody>();
                    go.GetComponent<MeshRenderer>().enabled = true;
                    go.AddComponent<SphereCollider>();
                    go.GetComponent<Rigidbody>().mass = 50f;
                    go.GetComponent<Rigidbody>().useGravity = false;
                    go.GetComponent<Rigidbody>().AddForce(
                        Mathf.Sin(go.transform.eulerAngles.y /
                                  Mathf.Rad2Deg) *
                        50000,
                        -500,
                        Mathf.Cos(go.transform.eulerAngles.y /
                                  Mathf.Rad2Deg) *
                        50000);
                    cannon_count = 0f;
                    GetComponent<AudioSource>().PlayOneShot(se_cannon);
                }

                // In FixedUpdate, Time.deltaTime is the fixed step, so both timers measure physics
                // time.
                cannon_count += Time.deltaTime;
                cannon_count2 += Time.deltaTime;

                // After 5 s the ride ends: every ball-tagged object is destroyed, and the cannon
                // is hidden and loses its collider while staying parented to the player.
                if (cannon_count2 > 5f)
                {
                    cannon_count = 0f;
                    cannon_count2 = 0f;
                    cannonflag = 0;
                    foreach (var obj in GameObject.FindGameObjectsWithTag("ball"))
                    {
                        Destroy(obj);
                    }

                    cannon_now_go.GetComponent<MeshRenderer>().enabled = false;
                    cannon_now_go.GetComponent<BoxCollider>().enabled = false;
                }
            }

            // Once every cannon has been used and none is ridden, each is restored in turn.
            // cannon_num rises from 0 to cannon_num_def, which unparents the cannon and resets its
            // pose, scale, visibility and trigger.
            if (cannon_num_def >= 1 && cannon_num == 0 && cannonflag == 0)
            {
                for (int i = 0; i < cannon_num_def; i++)
                {
                    cannon[cannon_num].transform.parent = null;

                    cannon[cannon_num].transform.position = cannon_pos[cannon_num];
                    cannon[cannon_num].transform.eulerAngles = cannon_angle[cannon_num];
                    cannon[cannon_num].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                    cannon[cannon_num].GetComponent<MeshRenderer>().enabled = true;
                    cannon[cannon_num].GetComponent<BoxCollider>().enabled = true;
                    cannon[cannon_num].GetComponent<BoxCollider>().isTrigger = true;
                    cannon_num++;
                }
            }
        }

        // After a clear, input forces stop, but platform drift and damping continue so the player
        // slows down naturally.
        if (missflag == 0 && stagestartflag == 1 && stageclearflag == 1 && pauseflag == 0)
        {
            GetComponent<Rigidbody>().velocity += (MoveObject_Controller.MoveSpeed3 + MoveObject2_Controller.MoveSpeed3) / 15;
            GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x * 0.95f,
                GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z * 0.95f);
            GetComponent<Rigidbody>().angularVelocity = new Vector3(0, GetComponent<Rigidbody>().angularVelocity.y * 0.9f, 0);
            //パッコの足の速さ調節
            GetComponent<Animator>().speed = Mathf.Abs(GetComponent<Rigidbody>().velocity.magnitude * 2) + 0.005f;
        }
    }

    //カメラの動き制御
    private void CameraProcess()
    {
        var campos = camera_obj.transform.position;

        var camrot = camera_obj.transform.eulerAngles;

        var nowpos = transform.position;

        // After a miss the heading stays fixed, so the chase camera stops following the tumbling
        // body's spin.
        if (missflag == 0)
        {
            now_rotation.y = transform.eulerAngles.y;
        }

        // Chase view, 7 units behind and 3 up with a 15° pitch. Example: at yaw 90, sin = 1 and
        // cos = 0, so the camera sits at x - 7 looking toward +x.
        if (cameramode == 0)
        {
            if (backcameraflag == false)
            {
                campos.x = (-Mathf.Sin(now_rotation.y * Mathf.PI / 180) * 7f) + nowpos.x;
                campos.y = transform.position.y + 3f;
                campos.z = (-Mathf.Cos(now_rotation.y * Mathf.PI / 180) * 7f) + nowpos.z;
                camrot.x = 15;
                camrot.y = now_rotation.y;
                camrot.z = 0;
                camera_obj.transform.position = campos;
                camera_obj.transform.eulerAngles = camrot;
            }
            else
            {
                // The rear view mirrors the offset in front of the player and turns the camera
                // 180° to face back.
                campos.x = (Mathf.Sin(now_rotation.y * Mathf.PI / 180) * 7f) + nowpos.x;
                campos.y = transform.position.y + 3f;
                campos.z = (Mathf.Cos(now_rotation.y * Mathf.PI / 180) * 7f) + nowpos.z;
                camrot.x = 15;
                camrot.y = now_rotation.y + 180;
                camrot.z = 0;
                camera_obj.transform.position = campos;
                camera_obj.transform.eulerAngles = camrot;
            }

            // If geometry blocks the line from one unit above the player to the camera, the camera
            // moves 99% of the way to the hit point. It is then pushed 0.4 along the surface
            // normal so it stays in front of the wall.
            if (Physics.Linecast(transform.position + Vector3.up, camera_obj.transform.position, out RaycastHit hit))
            {
                campos = Vector3.Lerp(camera_obj.transform.position, hit.point, 0.99f);
                campos += hit.normal / 2.5f;
            }

            camera_obj.transform.position = campos;
        }
        else if (cameramode == 1)
        {
            // Mode 1 puts the camera at the body's center with the body's rotation.
            campos = nowpos;
            camrot = transform.eulerAngles;
            camera_obj.transform.position = campos;
            camera_obj.transform.eulerAngles = camrot;
        }
        else if (cameramode == 2)
        {
            // Mode 2 is 3 units up and pitched 45° further down.
            campos = nowpos;
            camrot = transform.eulerAngles;
            campos.y += 3;
            camrot.x += 45;
            camera_obj.transform.position = campos;
            camera_obj.transform.eulerAngles = camrot;
        }
        else if (cameramode == 3)
        {
            // Mode 3 is pitched 75° upward from the body's rotation.
            campos = nowpos;
            camrot = transform.eulerAngles;
            camrot.x -= 75;
            camera_obj.transform.position = campos;
            camera_obj.transform.eulerAngles = camrot;
        }
    }

    //タイマーの動き制御
    private void TimerProcess()
    {
        // The display is refreshed before the decrement, so it shows the value left from the
        // previous frame.
        var _stagetime_minute = (int)stagetime_f / 3600;
        var _stagetime_second = ((int)stagetime_f / 60) % 60;
        timetext_obj.GetComponent<Text>().text = Language_Controller.msd_time + _stagetime_minute.ToString("D2") + ":" + _stagetime_second.ToString("D2");

        // The countdown runs only during live, unpaused play while timestopflag is 0. Reaching 0
        // empties the lives and calls Miss type 2, which also stops further decrements.
        if (stagestartflag == 1 && missflag == 0 && stageclearflag == 0 && pauseflag == 0 && timestopflag == 0)
        {
            stagetime_f -= Time.deltaTime * 60;
            if (stagetime_f <= 0f)
            {
                nowlife = 0;
                var tmprect = life_obj.GetComponent<RawImage>().uvRect;
                tmprect.x = nowlife / 4.0f;
                life_obj.GetComponent<RawImage>().uvRect = tmprect;
                GetComponent<AudioSource>().PlayOneShot(se_timeout);
                Miss(2);
            }
        }

        // 1800 ticks is 30 seconds. Crossing it speeds the music up and shows the warning, and the
        // warning is hidden again at 1500 ticks (25 seconds).
        if (stagetime_f <= 1800f && timefewflag == 0)
        {
            timefewflag = 1;
            GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().pitch = 1.25f;
            timefewtext_obj.GetComponent<Text>().enabled = true;
        }

        if (stagetime_f <= 1500f && timefewflag == 1)
        {
            timefewtext_obj.GetComponent<Text>().enabled = false;
            timefewflag = 2;
        }

        // Blink: in the first 30 ticks of each second the text is orange once time is low, and
        // white otherwise. A negative tick count after timeout gives a negative remainder, which
        // matches neither branch, so the colour stays as it was.
        var _stagetime_int = (int)stagetime_f;

        if ((_stagetime_int % 60) >= 0 && (_stagetime_int % 60) <= 29)
        {
            if (timefewflag >= 1)
            {
                timetext_obj.GetComponent<Text>().color = new Color32(255, 127, 0, 255);
            }
            else
            {
                timetext_obj.GetComponent<Text>().color = new Color32(255, 255, 255, 255);
            }
        } 
        else if ((_stagetime_int % 60) >= 30 && (_stagetime_int % 60) <= 59)
        {
            timetext_obj.GetComponent<Text>().color = new Color32(255, 255, 255, 255);
        }
    }

    private void OtherProcess()
    {
        //ミス時処理
        if (missflag >= 1 && stagestartflag == 1 && stageclearflag == 0 && pauseflag == 0)
        {
            missflagcount += Time.deltaTime * 60;
            if (missflagcount > 240f)
            {
                retry_obj.GetComponent<Text>().enabled = true;

                if (stageprocessmode == 0)
                {
                    if (Input.GetKeyDown(KeyCode.Z))
                    {
                        Fade_Controller.next_scene_id = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
                        Fade_Controller.fade_flag = 2;

                        if (!GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().isPlaying)
                        {
                            GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
                        }
                    }

                    if (Input.GetKeyDown(KeyCode.X))
                    {
                        Fade_Controller.next_scene_id = "titlescreen";
                        Fade_Controller.fade_flag = 2;

                        if (!GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().isPlaying)
                        {
                            GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
                        }
                    }
                }
                else
                {
                    if (Input.GetKeyDown(KeyCode.Z))
                    {
                        Fade_Controller.next_scene_id = "stageselect";
                        Fade_Controller.fade_flag = 2;

                        if (!GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().isPlaying)
                        {
                            GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
                        }
                    }
                }

                // Pinning the counter just past the threshold keeps the prompt active without the
                // counter growing further.
                missflagcount = 241f;
            }
        }

        //クリア後処理
        if (missflag == 0 && stagestartflag == 1 && stageclearflag == 1 && pauseflag == 0)
        {
            // After a clear, the prompt appears after 240 ticks. Z loads the next stage,
            // "allstageclear" after stage 60, or stage select in replay mode. Any other stage id
            // produces an empty scene name.
            stageclearflagcount += Time.deltaTime * 60;
            if (stageclearflagcount > 240f)
            {
                nextstage_obj.GetComponent<Text>().enabled = true;

                if (Input.GetKeyDown(KeyCode.Z))
                {
                    if (stageprocessmode == 0)
                    {
                        var _nextstagename = "";

                        if (stageid >= 1 && stageid <= 59)
                        {
                            _nextstagename = "stage" + (stageid + 1);
                        }
                        else if (stageid == 60)
                        {
                            _nextstagename = "allstageclear";
                        }

                        Fade_Controller.next_scene_id = _nextstagename;
                        Fade_Controller.fade_flag = 2;
                    }
                    else
                    {
                        Fade_Controller.next_scene_id = "stageselect";
                        Fade_Controller.fade_flag = 2;
                    }

                    if (!GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().isPlaying)
                    {
                        GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
                    }
                }

                // Going to stage select with X is offered only in normal mode and before the last
                // stage.
                if (stageprocessmode == 0 && stageid <= 59 && Input.GetKeyDown(KeyCode.X))
                {
                    Fade_Controller.next_scene_id = "stageselect";
                    Fade_Controller.fade_flag = 2;

                    if (!GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().isPlaying)
                    {
                        GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
                    }
                }

                stageclearflagcount = 241f;
            }
        }

        // The stage clears when every cake is taken; a stage with no cakes clears as soon as play
        // starts. In normal mode the saved progress becomes the next stage with the current lives.
        if (cake_count >= cake_num && stageclearflag == 0 && pauseflag == 0 && missflag == 0 && stagestartflag == 1)
        {
            stagecleartext_obj.GetComponent<Text>().enabled = true;
            timefewtext_obj.GetComponent<Text>().enabled = false;

            stageclearflag = 1;
            GetComponent<AudioSource>().PlayOneShot(se_finish);

            GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().Stop();

            if (stageprocessmode == 0)
            {
                SaveData_Controller.save_nowstage = (byte)(stageid + 1);
                SaveData_Controller.save_nowlife = (byte)nowlife;
                SaveData_Controller.WriteSaveData();
            }
        }

        // The intro lasts 180 ticks (3 seconds) with the legs frozen. Then the title hides, the
        // rigidbody stops being kinematic, and play begins.
        if (stagestartflag == 0)
        {
            GetComponent<Animator>().speed = 0f;
            stagestartflagcount += Time.deltaTime * 60;
            if (stagestartflagcount > 180f)
            {
                titletext_obj.GetComponent<Text>().enabled = false;
                GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<Animator>().enabled = true;
                stagestartflag = 1;
            }
        }
    }

    private void Miss(int type)
    {
        // The guard makes a miss happen only once, and only during live play. It stops the music
        // and hides the low-time warning.
        if (missflag == 0 && stageclearflag == 0 && pauseflag == 0 && stagestartflag == 1)
        {
            GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().Stop();
            timefewtext_obj.GetComponent<Text>().enabled = false;

            // Type 0 (a hit or a hazard) lifts the rigidbody constraints and swaps the physics and
            // face materials so the body tumbles.
            if (type == 0)
            {
                missflag = 1;
                misstext_obj.GetComponent<Text>().enabled = true;
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                GetComponent<SphereCollider>().material = missphysic;
                pacco_face.GetComponent<MeshRenderer>().material = missface;
                misstext_obj.GetComponent<Text>().text = Language_Controller.msd_miss;
            }

            // Type 1 (a fall) also spins the body and plays the fall sound, and sets missflag to
            // 2.
            if (type == 1)
            {
                missflag = 2;
                misstext_obj.GetComponent<Text>().enabled = true;
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                GetComponent<SphereCollider>().material = missphysic;
                GetComponent<Rigidbody>().angularVelocity = new Vector3(5f, 5f, 5f);
                pacco_face.GetComponent<MeshRenderer>().material = missface;
                misstext_obj.GetComponent<Text>().text = Language_Controller.msd_miss;
                GetComponent<AudioSource>().PlayOneShot(se_fall);
            }

            // Type 2 (timeout) behaves like type 0 but shows the timeout message.
            if (type == 2)
            {
                missflag = 1;
                misstext_obj.GetComponent<Text>().enabled = true;
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                GetComponent<SphereCollider>().material = missphysic;
                pacco_face.GetComponent<MeshRenderer>().material = missface;
                misstext_obj.GetComponent<Text>().text = Language_Controller.msd_timeout;
            }
            // In normal mode the save restarts this stage with full lives.
            if (stageprocessmode == 0)
            {
                SaveData_Controller.save_nowlife = 3;
                SaveData_Controller.save_nowstage = (byte)stageid;
                SaveData_Controller.WriteSaveData();
            }
        }
    }

    /// <summary>
    /// Damage gives 1 second of invulnerability. Stages up to 50 lose one life per hit. Stages
    /// above 50 end the run in one hit.
    /// </summary>
    private void Damage()
    {
        if (damagecount <= 0)
        {
            damagecount = 1f;

            if (stageid <= 50)
            {
                nowlife--;
                if (nowlife <= 0)
                {
                    nowlife = 0;
                }
            }
            else
            {
                nowlife = 0;
            }

            // Example: on stage 12 with 2 lives a hit leaves 1, so uvRect.x = 0.25. A further hit
            // leaves 0, which calls Miss(0). The damage sound plays in either case.
            var tmprect = life_obj.GetComponent<RawImage>().uvRect;
            tmprect.x = nowlife / 4.0f;
            life_obj.GetComponent<RawImage>().uvRect = tmprect;

            if (nowlife == 0)
            {
                Miss(0);
            }
            
            GetComponent<AudioSource>().PlayOneShot(se_damage);
        }
    }
}

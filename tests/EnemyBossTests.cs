/*
 * Drives enemy and boss scripts through simulated frames and checks what they do to their own
 * Rigidbody, Animator and tags and to the shared HUD objects. Each test builds its objects with
 * the GameTest helpers, runs EngineHost frames or seconds, and sets static flags on
 * Player_Controller (stagestartflag, pauseflag, stageclearflag, cannon_was_used) to move the
 * scripts between waiting, chasing and defeated. The boss tests share Arena, Shoot and KillsAt.
 * Arena lays out the gauge, name, music and particle objects. Shoot lands balls by sending
 * OnCollisionEnter. KillsAt reads the gauge width to work out how many balls are left.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class EnemyBossTests : GameTest
{
    /// <summary>
    /// Horizontal length of a vector, ignoring y; for (3, 7, 4) it gives 5, so a jump does not
    /// change a measured run speed.
    /// </summary>
    static float Flat(Vector3 v) => Mathf.Sqrt(v.x * v.x + v.z * v.z);

    /// <summary>
    /// The player is just a Player-tagged object with a BoxCollider at ground height; the scripts
    /// find it by that tag.
    /// </summary>
    static GameObject PlayerAt(float x, float z)
    {
        GameObject player = Solid("pacco", "Player");
        player.transform.position = new Vector3(x, 0f, z);
        return player;
    }

    [Fact]
    public void J17_CoppasWaitThenChaseJumpWallsStayInTheirAreaAndAreKnockedOutAtTheClear()
    {
        PlayerAt(0f, 0f);
        Enemy_Controller coppa = Coppa("coppa", 0f, 10f);
        // Puts the coppa_forward child one unit ahead on local z, so the wall later placed at its
        // world position stands directly in front of the coppa.
        coppa.transform.Find("coppa_forward").localPosition = new Vector3(0f, 0f, 1f);
        Rigidbody body = coppa.GetComponent<Rigidbody>();
        Enemy_Controller balloon = Coppa("balloon", 30f, 0f);
        // The balloon coppa is placed 3 below ground; once the stage starts it is expected to rise
        // at 7 per second.
        balloon.balloonflag = 1;
        balloon.transform.position = new Vector3(30f, -3f, 0f);
        GameObject goal = new GameObject("goal");
        goal.transform.position = new Vector3(5f, 0f, 5f);
        // The auto-run coppa gets a NavMeshAgent and a NavMeshAgent_Controller aimed at goal, so
        // both the agent's stop state and its destination can be checked.
        Enemy_Controller auto = Coppa("auto", -30f, 0f);
        auto.autorunflag = 1;
        NavMeshAgent agent = auto.gameObject.AddComponent<NavMeshAgent>();
        auto.gameObject.AddComponent<NavMeshAgent_Controller>().goal = goal.transform;

        // Ten frames before the stage starts, the coppa waits in moveflag 1 with its Animator off
        // and its body kinematic. The agent already holds the goal as its destination but is
        // stopped.
        EngineHost.Frames(10);
        Assert.False(coppa.GetComponent<Animator>().enabled);
        Assert.True(body.isKinematic);
        Assert.Equal(1, coppa.moveflag);
        Assert.True(agent.isStopped);
        Assert.Equal(goal.transform.position, agent.destination);
        Assert.False(auto.GetComponent<Rigidbody>().isKinematic);

        // Two frames after the start flag, the coppa is in moveflag 2, physical again and spinning
        // about y at rotspeed 2, and the agent is released.
        Player_Controller.stagestartflag = 1;
        EngineHost.Frames(2);
        Assert.Equal(2, coppa.moveflag);
        Assert.False(body.isKinematic);
        Assert.Equal(coppa.rotspeed, body.angularVelocity.y);
        Assert.False(agent.isStopped);
        EngineHost.Seconds(2f);
        Vector3 p = coppa.transform.position;
        // Compares the coppa's yaw with the heading from it to the player at the origin, Atan2(-x,
        // -z) in degrees. The +360 lifts that negative angle into eulerAngles' 0 to 360 range; at
        // (0.1, 0, 8) Atan2 gives about -179.3, so about 180.7 is expected, within 4 degrees.
        Assert.InRange(coppa.transform.eulerAngles.y - (Mathf.Atan2(-p.x, -p.z) * Mathf.Rad2Deg + 360f), -4f, 4f);
        EngineHost.Seconds(0.5f);
        // Half a second at speed 5 should close about 2.5 of the distance to the player; p is the
        // position taken before that half second.
        Assert.InRange(p.magnitude - coppa.transform.position.magnitude, 2.3f, 2.6f);
        // The run is flat: the horizontal speed equals speed 5 and the vertical velocity is 0.
        Assert.InRange(Flat(body.velocity), 4.99f, 5.01f);
        Assert.Equal(0f, body.velocity.y);
        Assert.Equal(7f, balloon.GetComponent<Rigidbody>().velocity.y);

        // A wall at the forward point and a floor 0.6 below the coppa give it an obstacle while it
        // is grounded; four frames later it has jumped with vertical velocity 8.
        GameObject wall = Solid("wall");
        wall.transform.position = coppa.transform.Find("coppa_forward").position;
        Solid("floor").transform.position = coppa.transform.position + new Vector3(0f, -0.6f, 0f);
        EngineHost.Frames(4);
        Assert.Equal(8f, body.velocity.y);
        // Removed so it does not block the coppa in the checks that follow.
        Object.Destroy(wall);

        // Q while paused lets time run during the fade to the title; the coppa no longer chases.
        Player_Controller.pauseflag = 2;
        // Zeroing the velocity first shows that nothing sets it again over the two paused frames.
        body.velocity = Vector3.zero;
        EngineHost.Frames(2);
        Assert.Equal(Vector3.zero, body.velocity);
        Player_Controller.pauseflag = 0;

        // The Vector2 bounds limit x and z; raising the lower z bound to 6 pulls the coppa to z =
        // 6 in one frame.
        coppa.MinPosition = new Vector2(-100f, 6f);
        EngineHost.Frame();
        Assert.Equal(6f, coppa.transform.position.z);

        // Stage clear knocks out both the chasing coppa and the auto-run coppa; the balloon is not
        // checked.
        Player_Controller.stageclearflag = 1;
        EngineHost.Frame();
        foreach (Enemy_Controller e in new[] { coppa, auto })
        {
            Assert.Equal("enemy_defeated", e.tag);
            // Child 1 is coppa_face (coppa_forward is child 0), and its material becomes
            // killedface.
            Assert.Same(e.killedface, e.transform.GetChild(1).GetComponent<MeshRenderer>().material);
            Assert.Equal(RigidbodyConstraints.None, e.GetComponent<Rigidbody>().constraints);
        }
        // A knocked-out auto-run coppa also loses its agent and its controller.
        Assert.False(agent.enabled);
        Assert.False(auto.GetComponent<NavMeshAgent_Controller>().enabled);
    }

    /// <summary>
    /// Builds an eye ghost at z = 20 with its red light off and its beam parked at the same point,
    /// kinematic and hidden; the ghost and the beam reference each other.
    /// </summary>
    static Eyeghost_Controller EyeGhost(out GameObject beam, out Light light)
    {
        beam = new GameObject("eyeghostbeam") { tag = "beam" };
        beam.transform.position = new Vector3(0f, 0f, 20f);
        beam.AddComponent<Rigidbody>().isKinematic = true;
        beam.AddComponent<MeshRenderer>().enabled = false;
        light = Add<Light>("red_light");
        light.enabled = false;
        Eyeghost_Controller ghost = Clips(Add<AudioSource>("eyeghost").gameObject.AddComponent<Eyeghost_Controller>());
        ghost.transform.position = new Vector3(0f, 0f, 20f);
        ghost.obj_beam = beam;
        ghost.obj_light = light.gameObject;
        beam.AddComponent<Eyeghostbeam_Controller>().eyeghost = ghost;
        return ghost;
    }

    [Fact]
    public void J18_EyeGhostFacesThePlayerAndFiresABeamThatReturns()
    {
        PlayerAt(0f, 0f);
        Eyeghost_Controller ghost = EyeGhost(out GameObject beam, out Light light);
        Player_Controller.stagestartflag = 1;

        // After 5 s the ghost faces down -z, toward the player at the origin, with yaw 180, and
        // has not fired yet.
        EngineHost.Seconds(5f);
        Assert.Equal(180f, ghost.transform.eulerAngles.y, 3);
        Assert.False(light.enabled);
        // Two frames later it fires: beam_flag is 2, the light and the beam are shown, the beam
        // moves at 25 per second toward the player, and se_beam plays.
        EngineHost.Frames(2);
        Assert.Equal(2, ghost.beam_flag);
        Assert.True(light.enabled);
        Assert.True(beam.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(-25f, beam.GetComponent<Rigidbody>().velocity.z, 3);
        Assert.Contains("se_beam", Sounds(ghost));
        EngineHost.Seconds(1f);
        // A second later the beam has passed the player at z = 0.
        Assert.InRange(beam.transform.position.z, -8.5f, -6f);
        // Within 9 more seconds the shot ends: beam_flag is 0, the light is off, and the beam is
        // back at the ghost's position and kinematic again.
        EngineHost.Seconds(9f);
        Assert.Equal(0, ghost.beam_flag);
        Assert.False(light.enabled);
        Assert.Equal(new Vector3(0f, 0f, 20f), beam.transform.position);
        Assert.True(beam.GetComponent<Rigidbody>().isKinematic);

        // The next shot starts within 5.1 s.
        EngineHost.Seconds(5.1f);
        Assert.Equal(2, ghost.beam_flag);
        // Touching the collider named Invisible hit judgment ends a shot early; two frames later
        // the beam is back at the ghost.
        Trigger(beam.GetComponent<Eyeghostbeam_Controller>(), Solid("Invisible hit judgment"));
        EngineHost.Frames(2);
        Assert.Equal(0, ghost.beam_flag);
        Assert.Equal(new Vector3(0f, 0f, 20f), beam.transform.position);

        // In a remake stage the ghost runs on the remake player's flags.
        EngineHost.Reset();
        // RemakeStage builds a scene with a PlayerRemake_Controller, and Play runs until a start
        // flag is set; the ghost then fires after the same 5 s and two frames.
        RemakeStage(1);
        ghost = EyeGhost(out beam, out light);
        Play();
        EngineHost.Seconds(5f);
        EngineHost.Frames(2);
        Assert.Equal(2, ghost.beam_flag);
        Assert.Equal(-25f, beam.GetComponent<Rigidbody>().velocity.z, 3);
    }

    [Fact]
    public void J19_RunawayCakesRunFromThePlayerWithASway()
    {
        PlayerAt(0f, 0f);
        // The cake has no collider or renderer; only its Rigidbody and its MoveCake_Controller
        // matter here.
        GameObject cake = new GameObject("movecake");
        cake.transform.position = new Vector3(0f, 0f, 5f);
        Rigidbody body = cake.AddComponent<Rigidbody>();
        cake.AddComponent<MoveCake_Controller>();
        // Before the start flag it stays where it was put.
        EngineHost.Frames(10);
        Assert.Equal(new Vector3(0f, 0f, 5f), cake.transform.position);
        Player_Controller.stagestartflag = 1;
        float sway = 0f;
        // For 120 frames the horizontal speed is exactly 10 on every frame while the x part
        // varies. The largest absolute x must exceed 1, which shows a sideways sway rather than a
        // straight run.
        for (int i = 0; i < 120; i++)
        {
            EngineHost.Frame();
            Assert.Equal(10f, Flat(body.velocity), 3);
            sway = System.Math.Max(sway, System.Math.Abs(body.velocity.x));
        }
        // Running away from the player at the origin carries the cake from z = 5 to beyond 20.
        Assert.True(cake.transform.position.z > 20f);
        Assert.True(sway > 1f);
    }

    // A boss arena: the player 20 away, the HP gauge, the boss name, the music and the named parts.
    static GameObject Arena(string boss, string particle, params string[] parts)
    {
        // The player stands 20 units down -z from the boss, which stays at the origin.
        PlayerAt(0f, -20f);
        GameObject gauge = new GameObject("Boss_HP_Gauge");
        gauge.AddComponent<RectTransform>();
        gauge.AddComponent<RawImage>();
        Add<RawImage>("Boss_HP_Gauge_All");
        Add<Text>("Text_BossName");
        // The music is started so that KillsAt can check that the boss's death stops it.
        Add<AudioSource>("Bgm_Object2").Play();
        Add<ParticleSystem>(particle);
        foreach (string part in parts) Add<MeshRenderer>(part);
        GameObject go = new GameObject(boss);
        // The boss body starts kinematic, with the collider, audio, animator, renderer and light
        // that the boss scripts switch.
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        go.AddComponent<SphereCollider>();
        go.AddComponent<AudioSource>();
        go.AddComponent<Animator>();
        go.AddComponent<MeshRenderer>();
        go.AddComponent<Light>();
        return go;
    }

    /// <summary>
    /// Width of the HP bar. It is 500 at full health, so each ball takes 500 * 5 / hp of it.
    /// </summary>
    static float Gauge() => GameObject.Find("Boss_HP_Gauge").GetComponent<RectTransform>().sizeDelta.x;

    /// <summary>
    /// Lands count balls on the boss by sending OnCollisionEnter and asserts each ball is destroyed
    /// at once (a destroyed object compares false). It then runs one frame so the boss's Update
    /// sees the new HP.
    /// </summary>
    static void Shoot(Component boss, int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject ball = Solid("ball", "ball");
            Hit(boss, ball);
            Assert.False(ball);
        }
        EngineHost.Frame();
    }

    // The boss lives through hp/5 - 1 balls and dies at the next: particles, hidden gauge and name,
    // music stopped, passage started and timer stopped.
    static void KillsAt(Component boss, int hp, string particle)
    {
        // Balls left before death are hp/5 - 1 minus those already landed, found from the gauge as
        // round((1 - width/500) * hp/5). Boss1 at 800 HP after 91 balls has width 215.625, so
        // round(0.56875 * 160) = 91 and 160 - 1 - 91 = 68 more are shot.
        Shoot(boss, hp / 5 - 1 - (int)System.Math.Round((1f - Gauge() / 500f) * hp / 5f));
        // One ball's worth remains: 500 * 5 / 800 = 3.125 for Boss1.
        Assert.Equal(500f * 5f / hp, Gauge(), 2);
        // The passage flag must still be 0 before the last ball, so a test with two bosses resets
        // it in between.
        Assert.Equal(0, BossKilledBlock_Controller.flag);
        // The final ball kills the boss within Shoot's single frame.
        Shoot(boss, 1);
        Assert.True(GameObject.Find(particle).GetComponent<ParticleSystem>().isPlaying);
        Assert.False(GameObject.Find("Boss_HP_Gauge").GetComponent<RawImage>().enabled);
        Assert.False(GameObject.Find("Boss_HP_Gauge_All").GetComponent<RawImage>().enabled);
        Assert.False(Text("Text_BossName").enabled);
        Assert.False(GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, BossKilledBlock_Controller.flag);
        Assert.Equal(1, Player_Controller.timestopflag);
    }

    /// <summary>
    /// The parts hidden when Boss1 dies; Boss2 adds the two eyes to them.
    /// </summary>
    static readonly string[] CoppaParts = { "hugecoppa_body", "hugecoppa_face", "hugecoppa_hand_l", "hugecoppa_hand_r", "hugecoppa_leg_l", "hugecoppa_leg_r" };

    [Fact]
    public void J20_Boss1ChasesAndFleesByHitCountAndDiesAt800Hp()
    {
        GameObject go = Arena("hugecoppa", "hugecoppa_particle", CoppaParts);
        Boss1_Controller boss = go.AddComponent<Boss1_Controller>();
        // Speed 4 is the normal speed; the checks below expect 12 in the faster band.
        boss.speed = 4f;
        boss.rotspeed = 1f;
        boss.MinPosition = new Vector2(-50f, -50f);
        boss.MaxPosition = new Vector2(50f, 50f);
        // Before the start flag the Animator stays off.
        EngineHost.Frames(5);
        Assert.False(go.GetComponent<Animator>().enabled);
        Player_Controller.stagestartflag = 1;
        EngineHost.Frames(2);
        Assert.True(go.GetComponent<Animator>().enabled);
        Assert.Equal(4f, Flat(go.GetComponent<Rigidbody>().velocity), 3);
        // At full health the gauge is 500 wide.
        Assert.Equal(500f, Gauge());

        // A ball landing while paused is still destroyed but costs no HP.
        Player_Controller.pauseflag = 1;
        Shoot(boss, 1);
        Player_Controller.pauseflag = 0;
        EngineHost.Frame();
        Assert.Equal(500f, Gauge());

        // Hit counts add up. After 30 the speed is 4, the 31st raises it to 12, it stays 12
        // through the 90th, and the 91st brings it back to 4.
        foreach ((int hits, float speed) in new[] { (30, 4f), (1, 12f), (59, 12f), (1, 4f) })
        {
            Shoot(boss, hits);
            EngineHost.Frames(2);
            Assert.Equal(speed, Flat(go.GetComponent<Rigidbody>().velocity), 3);
        }
        // 91 balls have landed, so KillsAt shoots 68 and then the last of 160.
        KillsAt(boss, 800, "hugecoppa_particle");
        Assert.Equal(1, Boss1_Controller.killflag);
        // Every named part is hidden and the body's collider is off, so a dead boss neither shows
        // nor collides.
        Assert.All(CoppaParts, p => Assert.False(GameObject.Find(p).GetComponent<MeshRenderer>().enabled));
        Assert.False(go.GetComponent<SphereCollider>().enabled);
    }

    [Fact]
    public void J21_Boss2ChangesModeByHpFractionAndFiresTwinVolleysInModes2And5()
    {
        GameObject go = Arena("hugecoppa", "hugecoppa_particle", CoppaParts.Concat(new[] { "hugecoppa_eye_l", "hugecoppa_eye_r" }).ToArray());
        // Clips gives each AudioClip field its own named clip, so volleys can be counted from
        // one-shot sounds.
        Boss2_Controller boss = Clips(go.AddComponent<Boss2_Controller>());
        boss.speed = 4f;
        boss.rotspeed = 1f;
        boss.MinPosition = new Vector2(-50f, -50f);
        boss.MaxPosition = new Vector2(50f, 50f);
        // ball is the prefab the boss copies for its shots; each copy carries the tag and name
        // ball2.
        boss.ball = Add<MeshRenderer>("ball_prefab").gameObject;
        Player_Controller.stagestartflag = 1;
        EngineHost.Frames(2);
        Rigidbody body = go.GetComponent<Rigidbody>();
        // Each volley plays one sound, so the count of one-shots on the boss counts volleys.
        int Volleys() => Sounds(boss).Length;

        // Mode by hits of 5 from 1200: 47 still 0 (fast), 48 is 0.8 (1, slow), 96 is 0.6 (2, fire).
        foreach ((int hits, float speed) in new[] { (47, 12f), (1, 4f), (47, 4f) })
        {
            Shoot(boss, hits);
            EngineHost.Frames(2);
            Assert.Equal(speed, Flat(body.velocity), 3);
            // No volley is fired in modes 0 and 1.
            Assert.Equal(0, Volleys());
        }
        // The 96th ball reaches 0.6 of health and mode 2. Within a second the boss stops and fires
        // 8 to 10 volleys of two shots each.
        Shoot(boss, 1);
        EngineHost.Seconds(1f);
        Assert.Equal(0f, Flat(body.velocity), 3);
        GameObject[] shots = GameObject.FindGameObjectsWithTag("ball2");
        Assert.InRange(Volleys(), 8, 10);
        Assert.Equal(2 * Volleys(), shots.Length);
        Assert.All(shots, s => Assert.Equal("ball2", s.name));
        Assert.NotNull(shots[0].GetComponent<CannonBall_Controller>());
        // Each shot carries a CannonBall_Controller and moves at 50000 / 50 / 60, about 16.7.
        Assert.Equal(50000f / 50f / 60f, Flat(shots[0].GetComponent<Rigidbody>().velocity), 1);
        // Shots are cleared every second for up to 60 s until the volley count reaches 500; one
        // more second then shows that mode 2 fires no more than 500.
        for (int i = 0; i < 60 && Volleys() < 500; i++)
        {
            foreach (GameObject s in GameObject.FindGameObjectsWithTag("ball2")) Object.Destroy(s);
            EngineHost.Seconds(1f);
        }
        EngineHost.Seconds(1f);
        Assert.Equal(500, Volleys());
        foreach (GameObject s in GameObject.FindGameObjectsWithTag("ball2")) Object.Destroy(s);

        // 120 hits: 0.5 (3, fast); 192: 0.2 (4, slow); 210: 0.125 (5, fire harder, a fresh 500).
        foreach ((int hits, float speed) in new[] { (24, 12f), (72, 4f) })
        {
            // Modes 3 and 4 keep the volley count at 500.
            Shoot(boss, hits);
            EngineHost.Frames(2);
            Assert.Equal(speed, Flat(body.velocity), 3);
            Assert.Equal(500, Volleys());
        }
        // 18 more balls make 210, leaving 0.125 of health, which is mode 5. Within 0.2 s new
        // volleys go past 500, and shots move twice as fast: 100000 / 50 / 60, about 33.3.
        Shoot(boss, 18);
        EngineHost.Seconds(0.2f);
        Assert.True(Volleys() > 500);
        GameObject shot = GameObject.FindGameObjectsWithTag("ball2").Last();
        Assert.Equal(100000f / 50f / 60f, Flat(shot.GetComponent<Rigidbody>().velocity), 1);
        // 210 balls have landed and the gauge is 62.5, so KillsAt shoots 29 and the 240th kills.
        KillsAt(boss, 1200, "hugecoppa_particle");
    }

    // The beam prefab is tagged so that its copies can be found.
    static GameObject Ghost(out Light light, out GameObject beam)
    {
        GameObject go = Arena("huge-eye-ghost", "huge-eye-ghost_particle");
        // The boss sits at the origin, 20 units from the player on z. huge-eye-ghost-ex_particle
        // is the particle KillsAt checks for Boss4.
        go.transform.position = new Vector3(0f, 0f, 0f);
        new GameObject("beam_gen").transform.SetParent(go.transform, false);
        Add<ParticleSystem>("huge-eye-ghost-ex_particle");
        light = go.GetComponent<Light>();
        beam = Add<MeshRenderer>("beam_prefab", "boss_beam").gameObject;
        return go;
    }

    /// <summary>
    /// Counts only the copies named huge-eye-ghost-beam; the prefab shares the boss_beam tag but
    /// keeps its own name, so it is left out.
    /// </summary>
    static GameObject[] BeamObjects() => GameObject.FindGameObjectsWithTag("boss_beam").Where(o => o.name == "huge-eye-ghost-beam").ToArray();
    static int Beams() => BeamObjects().Length;

    [Fact]
    public void J22_Boss3HoldsFireUntilACannonIsUsedThenAimsBeamsInBurstsOf20()
    {
        GameObject go = Ghost(out Light light, out GameObject beam);
        Boss3_Controller boss = Clips(go.AddComponent<Boss3_Controller>());
        boss.obj_beam = beam;
        Player_Controller.stagestartflag = 1;
        // With the player on -z, the boss turns to yaw 180 within 2 s but fires nothing until a
        // cannon has been used.
        EngineHost.Seconds(2f);
        Assert.Equal(180f, go.transform.eulerAngles.y, 3);
        Assert.Equal(0, Beams());
        Player_Controller.cannon_was_used = 1;
        // The first beam appears within 0.3 s. It moves straight at the player at 10 per second on
        // -z, with gravity off.
        EngineHost.Seconds(0.3f);
        Assert.Equal(1, Beams());
        GameObject shot = GameObject.Find("huge-eye-ghost-beam");
        Vector3 v = shot.GetComponent<Rigidbody>().velocity;
        Assert.Equal(-10f, v.z, 2);
        Assert.Equal(0f, v.x, 2);
        Assert.False(shot.GetComponent<Rigidbody>().useGravity);
        // 19 more beams, 0.27 s apart, complete a burst of 20; the extra 0.1 s is slack for
        // timing.
        EngineHost.Seconds(19 * 0.27f + 0.1f);
        Assert.Equal(20, Beams());
        // A 5 s pause follows, and the first beam of the next burst comes within 0.2 s after it.
        EngineHost.Seconds(5f);
        Assert.Equal(20, Beams());
        EngineHost.Seconds(0.2f);
        Assert.Equal(21, Beams());
        // One sound plays per beam.
        Assert.Equal(21, Sounds(boss).Length);
        // No ball has landed, so KillsAt shoots 79 and the 80th of 400 / 5 kills.
        KillsAt(boss, 400, "huge-eye-ghost_particle");
        Assert.False(light.enabled);
        Assert.False(go.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void J23_Boss4FiresHeavyShotsAtHalfHpWhileThePlayerIsFar()
    {
        GameObject go = Ghost(out Light light, out GameObject beam);
        Boss4_Controller boss = Clips(go.AddComponent<Boss4_Controller>());
        boss.obj_beam = beam;
        Player_Controller.stagestartflag = 1;
        EngineHost.Seconds(1f);
        Assert.Equal(0, Beams());
        Player_Controller.cannon_was_used = 1;
        // Once a cannon is used, normal shots come 3 or 4 per second, each with mass 50.
        EngineHost.Seconds(1f);
        Assert.InRange(Beams(), 3, 4);
        Assert.All(BeamObjects(), b => Assert.Equal(50f, b.GetComponent<Rigidbody>().mass));

        // 109 balls take 545 of 1100 HP, leaving just over half, and the rate is still 3 to 4.
        Shoot(boss, 109);
        int before = Beams();
        EngineHost.Seconds(1f);
        Assert.InRange(Beams() - before, 3, 4);
        // The 110th ball lands the frame before a normal shot, which still fires; heavy shots
        // follow it.
        int FramesToShot()
        {
            // Counts frames until the beam count changes, up to and including the frame in which a
            // shot fires.
            int frames = 0;
            for (int b = Beams(); Beams() == b; frames++) EngineHost.Frame();
            return frames;
        }
        // The first call ends just after a shot. The second measures a full gap N, and running N -
        // 1 more frames stops one frame short of the next shot.
        FramesToShot();
        EngineHost.Frames(FramesToShot() - 1);
        before = Beams();
        // The 110th ball brings HP to exactly half; a normal shot of mass 50 still fires in that
        // frame.
        Shoot(boss, 1);
        Assert.Equal(before + 1, Beams());
        Assert.Equal(50f, BeamObjects().Last().GetComponent<Rigidbody>().mass);
        before = Beams();
        // Heavy shots then come 7 to 16 per second, each with mass 2000.
        EngineHost.Seconds(1f);
        Assert.InRange(Beams() - before, 7, 16);
        Assert.Equal(2000f, BeamObjects().Last().GetComponent<Rigidbody>().mass);
        // With the player moved to z = -9, 9 units from the boss, no beam fires during a second.
        GameObject.FindWithTag("Player").transform.position = new Vector3(0f, 0f, -9f);
        EngineHost.Frames(2);
        before = Beams();
        EngineHost.Seconds(1f);
        Assert.Equal(before, Beams());
        // 110 balls have landed, so KillsAt shoots 109 of 220; this boss's death uses the ex
        // particle.
        KillsAt(boss, 1100, "huge-eye-ghost-ex_particle");
        Assert.False(light.enabled);
    }

    [Fact]
    public void J24_Bosses5And6DriftAndSpinAndDieAt900And2000Hp()
    {
        GameObject go = Arena("hugethorn", "hugethorn_particle");
        Boss5_Controller boss5 = go.AddComponent<Boss5_Controller>();
        // Before the start flag Boss5 stays at the origin.
        EngineHost.Frames(5);
        Assert.Equal(Vector3.zero, go.transform.position);
        Player_Controller.stagestartflag = 1;
        // After a second it has drifted about 3 on both x and z. Its Rigidbody spins at 2.5 about
        // each axis, yet its x rotation reads 0 while y has turned.
        EngineHost.Seconds(1f);
        Assert.InRange(go.transform.position.x, 2.9f, 3.1f);
        Assert.InRange(go.transform.position.z, 2.9f, 3.1f);
        Assert.Equal(new Vector3(2.5f, 2.5f, 2.5f), go.GetComponent<Rigidbody>().angularVelocity);
        Assert.Equal(0f, go.transform.eulerAngles.x, 3);
        Assert.NotEqual(0f, go.transform.eulerAngles.y);
        // KillsAt shoots 179, and the 180th of 900 / 5 kills; the boss stays kinematic after
        // death.
        KillsAt(boss5, 900, "hugethorn_particle");
        Assert.Equal(1, Boss5_Controller.killflag);
        Assert.True(go.GetComponent<Rigidbody>().isKinematic);

        EngineHost.Reset();
        // Boss5's death set the passage flag to 1, and KillsAt needs it to be 0 before Boss6's
        // last ball.
        BossKilledBlock_Controller.flag = 0;
        go = Arena("hugethornex", "hugethorn_particle");
        Boss6_Controller boss6 = go.AddComponent<Boss6_Controller>();
        // A kinematic block that Boss6 releases when it dies.
        boss6.boss_killedblock = Add<Rigidbody>("boss_killedblock");
        boss6.boss_killedblock.isKinematic = true;
        Light light = go.GetComponent<Light>();
        // After a second Boss6 is about 4.5 along x.
        EngineHost.Seconds(1f);
        Assert.InRange(go.transform.position.x, 4.4f, 4.6f);
        Color first = light.color;
        EngineHost.Seconds(1f);
        // The light's colour changes over a second; its channels are combined as r + 2g + 4b and
        // compared as one number.
        Assert.NotEqual(first.r + first.g * 2 + first.b * 4, light.color.r + light.color.g * 2 + light.color.b * 4);
        // The material's _EmissionColor follows the light, checked on the green channel.
        Assert.Equal(light.color.g, go.GetComponent<MeshRenderer>().material.GetColor("_EmissionColor").g);
        // KillsAt shoots 399, and the 400th of 2000 / 5 kills; the block is then released and the
        // light turned off.
        KillsAt(boss6, 2000, "hugethorn_particle");
        Assert.False(boss6.boss_killedblock.isKinematic);
        Assert.False(light.enabled);
    }

    [Fact]
    public void J25_ThePassageMovesOnceABossDiesAndStopsJustInsideItsBox()
    {
        // The start flag alone does not move the passage; it waits for
        // BossKilledBlock_Controller.flag.
        Player_Controller.stagestartflag = 1;
        GameObject block = new GameObject("passage");
        Rigidbody body = block.AddComponent<Rigidbody>();
        body.isKinematic = true;
        BossKilledBlock_Controller passage = block.AddComponent<BossKilledBlock_Controller>();
        passage.MoveSpeed = new Vector3(0f, -2f, 0f);
        passage.MinPosition = new Vector3(-10f, -5f, -10f);
        passage.MaxPosition = new Vector3(10f, 10f, 10f);
        EngineHost.Seconds(1f);
        Assert.Equal(Vector3.zero, block.transform.position);
        // With the flag set, it moves at MoveSpeed -2 on y, reaching about -2 after a second, and
        // its body is no longer kinematic.
        BossKilledBlock_Controller.flag = 1;
        EngineHost.Seconds(1f);
        Assert.InRange(block.transform.position.y, -2.1f, -1.9f);
        Assert.False(body.isKinematic);
        // Three more seconds would carry it to -8, but it stops 0.0005 inside the lower bound -5
        // and turns kinematic again.
        EngineHost.Seconds(3f);
        Assert.Equal(-5f + 0.0005f, block.transform.position.y, 4);
        Assert.True(body.isKinematic);
    }
}

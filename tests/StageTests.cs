/*
 * Plays the stage scenes through helpers from the GameTest base. Stage or RemakeStage builds a
 * stage and returns its player controller, Play gets it past the start phase, and Hit, Trigger and
 * Tap send collisions, trigger contacts and key taps. Life gives the life fraction the tests
 * compare, and Sounds lists the sounds the player played. Most results are read from static flags
 * the player controllers share (stagestartflag, stageclearflag, missflag, pauseflag) and from
 * Fade_Controller's next scene and fade flag. Cleared builds a one-cake stage and eats the cake,
 * so the prompt cases start from the point where Z and X choose what comes next.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests : GameTest
{
    static Rigidbody Body(Component c) => c.GetComponent<Rigidbody>();

    [Fact]
    public void J09_StageStartShowsTheHudAndTheChosenCakeThenPlayStartsAfter3s()
    {
        // Two saved lives and cake id 2 should give a 0.5 gauge and the third cake's mesh and
        // material.
        SaveData_Controller.save_nowlife = 2;
        Player_Controller.cakeid = 2;
        // The 90 second limit shows as "Time 01:30".
        Player_Controller player = Stage(10, 90f);
        player.Cake3 = new Mesh();
        player.Cake3_Mat = new Material();
        // Cake adds the cakes for the stage; the HUD then counts two of them ("Cake 0/2").
        Cake();
        GameObject[] cakes = GameObject.FindGameObjectsWithTag("cake");
        EngineHost.Frame();
        Assert.Equal("Stage 10", Text("Text_Stage").text);
        Assert.Equal("ステージ10\nきょだいコッパとのたたかい!!", Text("Text_StageTitle").text);
        Assert.Equal("Time 01:30", Text("Text_Time").text);
        Assert.Equal("Cake 0/2", Text("Text_Cake").text);
        Assert.Equal("Key 0", Text("Text_Key").text);
        Assert.Equal("きょだいコッパ", Text("Text_BossName").text);
        Assert.Equal(Language_Controller.msd_retry, Text("Text_Retry").text);
        Assert.Equal(Language_Controller.msd_nextstage, Text("Text_NextStage").text);
        Assert.All(cakes, c => Assert.Same(player.Cake3, c.GetComponent<MeshFilter>().mesh));
        Assert.All(cakes, c => Assert.Same(player.Cake3_Mat, c.GetComponent<MeshRenderer>().material));
        // Two lives read as 0.5, while the default three read as 0.75 in J12.
        Assert.Equal(0.5f, Life());

        // After 179 frames the start phase is still running, with the title shown and the body
        // kinematic. By 182 frames, about 3 seconds at 60 fps, play has started.
        EngineHost.Frames(178);
        Assert.Equal(0, Player_Controller.stagestartflag);
        Assert.True(Text("Text_StageTitle").enabled);
        Assert.True(Body(player).isKinematic);
        EngineHost.Frames(3);
        Assert.Equal(1, Player_Controller.stagestartflag);
        Assert.False(Text("Text_StageTitle").enabled);
        Assert.False(Body(player).isKinematic);

        // A stage below the saved one, replayed from stage select, offers only stage select.
        EngineHost.Reset();
        // In stage select mode, replaying stage 5 while 20 is saved sets both prompts to the
        // back-to-stage-select text.
        TitleScene_Controller._stageplaymode = 1;
        SaveData_Controller.save_nowstage = 20;
        Stage(5);
        EngineHost.Frame();
        Assert.Equal(Language_Controller.msd_stageselectback, Text("Text_NextStage").text);
        Assert.Equal(Language_Controller.msd_stageselectback, Text("Text_Retry").text);

        EngineHost.Reset();
        // Stage 60 is the last one, so its next prompt is the all-stage-clear text.
        Stage(60);
        EngineHost.Frame();
        Assert.Equal(Language_Controller.msd_nextallstageclear, Text("Text_NextStage").text);
    }

    [Fact]
    public void J10_ArrowsDriveAndTurnWithinTheirLimitsAndZJumpsFromTheGround()
    {
        Player_Controller player = Stage(3);
        Rigidbody body = Body(player);
        Play();
        // Holding Up for 120 frames reaches a forward speed of about 25.
        Input.Press(KeyCode.UpArrow);
        EngineHost.Frames(120);
        Assert.InRange(body.velocity.z, 24.9f, 25.1f);
        Input.Release(KeyCode.UpArrow);
        EngineHost.Frames(30);
        float eased = body.velocity.z;
        // With no arrow held, each frame multiplies the velocity by 0.95.
        EngineHost.Frame();
        Assert.Equal(eased * 0.95f, body.velocity.z, 4);

        // Reverse tops out at about half the forward speed, −12.5, and Left turns at about −1.35
        // rad/s.
        Input.Press(KeyCode.DownArrow);
        EngineHost.Frames(120);
        Assert.InRange(body.velocity.z, -12.6f, -12.4f);
        Input.Release(KeyCode.DownArrow);
        Input.Press(KeyCode.LeftArrow);
        EngineHost.Frames(120);
        Assert.InRange(body.angularVelocity.y, -1.36f, -1.34f);
        Input.Release(KeyCode.LeftArrow);
        EngineHost.Frames(60);

        body.velocity = Vector3.zero;
        GameObject floor = Solid("floor");
        // A floor 0.6 below the player counts as ground for jumping.
        floor.transform.position = player.transform.position + new Vector3(0f, -0.6f, 0f);
        Tap(KeyCode.Z);
        EngineHost.Frame();
        Assert.Equal(8f, body.velocity.y);
        // Landed again, Z waits out the 0.33 s cooldown; in the air it does nothing.
        body.velocity = Vector3.zero;
        floor.transform.position = player.transform.position + new Vector3(0f, -0.6f, 0f);
        EngineHost.Frame();
        Tap(KeyCode.Z);
        EngineHost.Frame();
        // A tap one frame after a jump falls within the cooldown, so no new jump starts.
        Assert.Equal(0f, body.velocity.y);
        EngineHost.Seconds(0.4f);
        Tap(KeyCode.Z);
        EngineHost.Frame();
        Assert.Equal(8f, body.velocity.y);
        EngineHost.Seconds(0.4f);
        Tap(KeyCode.Z);
        EngineHost.Frame();
        Assert.Equal(8f, body.velocity.y);

        // Springs sit at x = 50, away from the player. The first contact alone does not launch; a
        // staying contact sets the jump speed to 16 or 32.
        foreach ((string spring, float jump) in new[] { ("spring_jump", 16f), ("spring_jump2", 32f) })
        {
            GameObject s = Solid(spring);
            s.transform.position = new Vector3(50f, 0f, 0f);
            body.velocity = Vector3.zero;
            Hit(player, s);
            EngineHost.Frame();
            Assert.Equal(0f, body.velocity.y);
            Hit(player, s, "OnCollisionStay");
            EngineHost.Frame();
            Assert.Equal(jump, body.velocity.y);
        }

        body.velocity = Vector3.zero;
        // Standing on beltconveyor_e pushes +x at 1.5. Leaving a surface keeps that speed, which
        // then fades by 0.95 per frame.
        Hit(player, Solid("beltconveyor_e"), "OnCollisionStay");
        EngineHost.Frame();
        Assert.Equal(1.5f, body.velocity.x, 4);
        Hit(player, Solid("floor"), "OnCollisionExit");
        EngineHost.Frame();
        Assert.Equal(1.5f * 0.95f, body.velocity.x, 4);

        // A balloon lets Z jump in the air, up to a speed of 10.
        GameObject balloon = Solid("balloon_player");
        Hit(player, balloon);
        // Touching the balloon parents it to the player.
        Assert.Same(player.transform, balloon.transform.parent);
        body.velocity = Vector3.zero;
        Tap(KeyCode.Z);
        EngineHost.Frame();
        Assert.Equal(8f, body.velocity.y);
        Tap(KeyCode.Z);
        EngineHost.Frame();
        Assert.Equal(10f, body.velocity.y);
    }

    [Fact]
    public void J10_CameraModesFollowThePlayerAndEitherPlatformCarriesIt()
    {
        Player_Controller player = Stage(3);
        Rigidbody body = Body(player);
        Transform camera = GameObject.Find("Main Camera").transform;
        Play();
        // Comparing formatted vectors ignores tiny float differences. The default view sits at (0,
        // 3, −7), pitched 15 degrees.
        Assert.Equal(new Vector3(0f, 3f, -7f).ToString(), camera.position.ToString());
        Assert.Equal(new Vector3(15f, 0f, 0f).ToString(), camera.eulerAngles.ToString());
        // Holding X for one frame moves the camera in front of the player, facing back at 180
        // degrees.
        Input.Press(KeyCode.X);
        EngineHost.Frame();
        Input.Release(KeyCode.X);
        Assert.Equal(new Vector3(0f, 3f, 7f).ToString(), camera.position.ToString());
        Assert.Equal(180f, camera.eulerAngles.y, 3);

        GameObject wall = Solid("wall");
        // A wall at z = −3.5, between the player and the camera, pulls the camera in to just in
        // front of it.
        wall.transform.position = new Vector3(0f, 2f, -3.5f);
        EngineHost.Frame();
        Assert.InRange(camera.position.z, -3.6f, -3f);
        Object.Destroy(wall);

        // C cycles the views: the first tap puts the camera at the player, the second pitches it
        // to 45 degrees, and after four taps it is back at z = −7.
        Tap(KeyCode.C);
        Assert.Equal(player.transform.position.ToString(), camera.position.ToString());
        Tap(KeyCode.C);
        Assert.Equal(45f, camera.eulerAngles.x, 3);
        Tap(KeyCode.C);
        Tap(KeyCode.C);
        Assert.Equal(-7f, camera.position.z, 3);

        GameObject block = new GameObject("moveblock");
        // Both platforms start at x = 50 so they do not touch the player while starting up.
        block.transform.position = new Vector3(50f, 0f, 0f);
        block.AddComponent<Rigidbody>();
        block.AddComponent<AudioSource>();
        MoveObject_Controller move = block.AddComponent<MoveObject_Controller>();
        move.MoveSpeed = new Vector3(5f, 0f, 0f);
        move.MinPosition = new Vector3(-100f, -100f, -100f);
        move.MaxPosition = new Vector3(100f, 100f, 100f);
        GameObject block2 = new GameObject("moveblock2");
        block2.transform.position = new Vector3(50f, 0f, 0f);
        block2.AddComponent<Rigidbody>();
        MoveObject2_Controller move2 = block2.AddComponent<MoveObject2_Controller>();
        move2.MoveSpeed = new Vector3(0f, 0f, 3f);
        move2.MinPosition = new Vector3(-100f, -100f, -100f);
        move2.MaxPosition = new Vector3(100f, 100f, 100f);
        EngineHost.Frames(3);
        body.velocity = Vector3.zero;
        // The platforms are told the player stands on them. Their speeds pass to the player
        // divided by 15 and then damped by 0.95; for example, the second gives 3 × 0.95 / 15 ×
        // 0.95.
        block.SendMessage("OnCollisionStay", new Collision(player.gameObject));
        block2.SendMessage("OnCollisionStay", new Collision(player.gameObject));
        EngineHost.Frame();
        Assert.Equal(6f * 0.925f / 15f * 0.95f, body.velocity.x, 4);
        Assert.Equal(3f * 0.95f / 15f * 0.95f, body.velocity.z, 4);
        block.SendMessage("OnCollisionExit", new Collision(player.gameObject));
        block2.SendMessage("OnCollisionExit", new Collision(player.gameObject));
        // Leaving both platforms clears the static MoveSpeed3 values they share, so their sum is
        // zero.
        Assert.Equal(Vector3.zero, MoveObject_Controller.MoveSpeed3 + MoveObject2_Controller.MoveSpeed3);
    }

    // Builds a stage with one cake, eats it and waits until the next prompt shows.
    static Player_Controller Cleared(int stageid)
    {
        EngineHost.Reset();
        Player_Controller player = Stage(stageid);
        Play();
        Trigger(player, GameObject.FindWithTag("cake"));
        EngineHost.Seconds(4.1f);
        Assert.True(Text("Text_NextStage").enabled);
        return player;
    }

    [Fact]
    public void J11_EatingEveryCakeClearsAndSavesThenZGoesToTheNextStage()
    {
        Player_Controller player = Stage(5);
        Cake();
        GameObject[] cakes = GameObject.FindGameObjectsWithTag("cake");
        Play();
        // Enter followed by Stay on the same cake counts it once, giving 1/2.
        Trigger(player, cakes[0]);
        Trigger(player, cakes[0], "OnTriggerStay");
        EngineHost.Frame();
        Assert.Equal("Cake 1/2", Text("Text_Cake").text);
        Assert.Equal(0, Player_Controller.stageclearflag);
        Trigger(player, cakes[1]);
        EngineHost.Frame();
        // Eating the last cake clears the stage, plays the finish sound and stops the stage music.
        Assert.Equal(1, Player_Controller.stageclearflag);
        Assert.True(Text("Text_StageClear").enabled);
        Assert.Contains("se_finish", Sounds(player));
        Assert.False(GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().isPlaying);
        // Clearing saves at once: stage byte 6 (the one after 5), then 3.
        Assert.Equal(new byte[] { 6, 3 }, File.ReadAllBytes("save.dat")[42..44]);
        EngineHost.Seconds(3.9f);
        // Z at 3.9 seconds comes before the prompt and is ignored, so fade_flag stays 1.
        Tap(KeyCode.Z);
        Assert.Equal(1, Fade_Controller.fade_flag);
        EngineHost.Seconds(0.2f);
        Tap(KeyCode.Z);
        RunUntilScene("stage6");
        Assert.Equal("stage6", SceneManager.GetActiveScene().name);

        // After stage 60, Z leads to the all-stage-clear scene; after any other stage, X leads to
        // stage select.
        Cleared(60);
        Tap(KeyCode.Z);
        Assert.Equal("allstageclear", Fade_Controller.next_scene_id);
        Cleared(8);
        Tap(KeyCode.X);
        Assert.Equal("stageselect", Fade_Controller.next_scene_id);

        // Clearing stage 8 while replaying from stage select with 20 saved leaves the saved stage
        // at 20, and Z returns to stage select.
        TitleScene_Controller._stageplaymode = 1;
        SaveData_Controller.save_nowstage = 20;
        Cleared(8);
        Assert.Equal(20, File.ReadAllBytes("save.dat")[42]);
        Tap(KeyCode.Z);
        Assert.Equal("stageselect", Fade_Controller.next_scene_id);
    }

    [Fact]
    public void J12_HitsCostALifeWithASecondOfSafetyAndAboveStage50EndTheRun()
    {
        Player_Controller player = Stage(20);
        Play();
        // Three lives read as 0.75, and each hit that counts removes 0.25.
        Assert.Equal(0.75f, Life());
        Hit(player, Solid("coppa", "enemy"));
        Assert.Equal(0.5f, Life());
        // The ball2 hit lands within a second of the previous one and costs nothing.
        Hit(player, Solid("ball2", "ball2"));
        Assert.Equal(0.5f, Life());
        EngineHost.Seconds(1.05f);
        Hit(player, Solid("beam", "beam"));
        Assert.Equal(0.25f, Life());
        EngineHost.Seconds(1.05f);
        Assert.Equal(0, Player_Controller.missflag);
        // With one life left, the next hit ends the run with missflag 1 and the miss sound.
        Hit(player, Solid("hugecoppa"));
        Assert.Equal(0f, Life());
        Assert.Equal(1, Player_Controller.missflag);
        Assert.Equal("Miss...", Text("Text_Miss").text);
        Assert.True(Text("Text_Miss").enabled);
        Assert.Contains("se_damage", Sounds(player));
        // A miss leaves the saved stage at 20 and the life byte at 3.
        Assert.Equal(new byte[] { 20, 3 }, File.ReadAllBytes("save.dat")[42..44]);

        EngineHost.Reset();
        // Above stage 50, a boss beam takes every life in one hit.
        player = Stage(55);
        Play();
        Hit(player, Solid("huge-eye-ghost-beam"));
        Assert.Equal(1, Player_Controller.missflag);
        Assert.Equal(0f, Life());
    }

    [Fact]
    public void J12_HazardsFallsAndTimeoutEndTheRunAndZRetriesOrXGivesUp()
    {
        foreach (string hazard in new[] { "magma", "poison" })
        {
            EngineHost.Reset();
            Player_Controller hurt = Stage(13);
            Play();
            // Staying on magma or poison ends the run at once, whatever the lives.
            Hit(hurt, Solid(hazard), "OnCollisionStay");
            Assert.Equal(1, Player_Controller.missflag);
            Assert.Equal(0f, Life());
        }

        EngineHost.Reset();
        Player_Controller player = Stage(13);
        Play();
        // Dropping to y = −6 counts as a fall, which sets missflag 2.
        player.transform.position = new Vector3(0f, -6f, 0f);
        EngineHost.Frame();
        Assert.Equal(2, Player_Controller.missflag);
        Assert.Equal("Miss...", Text("Text_Miss").text);
        Assert.Contains("se_fall", Sounds(player));
        // The retry prompt appears between 3.9 and 4.1 seconds after the miss.
        EngineHost.Seconds(3.9f);
        Assert.False(Text("Text_Retry").enabled);
        EngineHost.Seconds(0.2f);
        Assert.True(Text("Text_Retry").enabled);
        Tap(KeyCode.Z);
        Assert.Equal("stage13", Fade_Controller.next_scene_id);
        // Z started a fade, so the flag is set back to 1 to let X be tested on its own.
        Fade_Controller.fade_flag = 1;
        Tap(KeyCode.X);
        Assert.Equal("titlescreen", Fade_Controller.next_scene_id);

        EngineHost.Reset();
        // With a 31 second limit, the low-time warning is still off at 1.5 seconds. By 2.1 seconds
        // it shows and the music pitch rises to 1.25.
        player = Stage(13, 31f);
        AudioSource bgm = GameObject.Find("Bgm_Object2").GetComponent<AudioSource>();
        Play();
        EngineHost.Seconds(1.5f);
        Assert.False(Text("Text_TimeFew").enabled);
        Assert.Equal(1f, bgm.pitch);
        EngineHost.Seconds(0.6f);
        Assert.True(Text("Text_TimeFew").enabled);
        Assert.Equal(1.25f, bgm.pitch);
        Assert.Equal("Time 00:29", Text("Text_Time").text);
        EngineHost.Seconds(0.5f);
        // The time text blinks, so its green channel is either 127/255 or 1.
        Assert.Contains(new[] { 127f / 255f, 1f }, g => Text("Text_Time").color.g == g);
        Assert.Equal(0, Player_Controller.missflag);
        EngineHost.Seconds(31f);
        Assert.Equal("Timeout...", Text("Text_Miss").text);
        Assert.Contains("se_timeout", Sounds(player));

        EngineHost.Reset();
        // In stage select mode, X does nothing on the retry prompt and Z goes to stage select.
        TitleScene_Controller._stageplaymode = 1;
        SaveData_Controller.save_nowstage = 20;
        player = Stage(13);
        Play();
        Hit(player, Solid("magma"));
        EngineHost.Seconds(4.1f);
        Fade_Controller.next_scene_id = null;
        Tap(KeyCode.X);
        Assert.Null(Fade_Controller.next_scene_id);
        Tap(KeyCode.Z);
        Assert.Equal("stageselect", Fade_Controller.next_scene_id);
    }

    [Fact]
    public void J13_KeysOpenOnlyTheirOwnBlocksAndAHeartRestoresLives()
    {
        Player_Controller player = Stage(24);
        Play();
        // Each colour suffix has its own key, block tag and counter, from Text_Key to Text_Key3.
        foreach (string colour in new[] { "", "2", "3" })
        {
            GameObject block = Solid("keyblock" + colour, "keyblock" + colour);
            // Without the matching key the block stays.
            Hit(player, block);
            Assert.True(block);
            GameObject key = Solid("key" + colour, "key" + colour);
            Hit(player, key);
            Assert.False(key);
            Assert.EndsWith("1", Text("Text_Key" + colour).text);
            // A block with another colour's tag stays even while a key is held: keyblock2 on the
            // first pass, keyblock on the others.
            GameObject other = Solid("keyblock", colour == "" ? "keyblock2" : "keyblock");
            Hit(player, other);
            Assert.True(other);
            // The matching block opens, uses up the key and plays the keyblock sound.
            Hit(player, block);
            Assert.False(block);
            Assert.EndsWith("0", Text("Text_Key" + colour).text);
            Assert.Contains("se_keyblock", Sounds(player));
        }

        Hit(player, Solid("coppa", "enemy"));
        Assert.Equal(0.5f, Life());
        GameObject heart = Solid("heart");
        // A heart adds 0.25 back and is deactivated.
        Trigger(player, heart);
        Assert.Equal(0.75f, Life());
        Assert.False(heart.activeSelf);
    }

    [Fact]
    public void J14_TabPausesAndResumesQQuitsWhilePausedAndQWithANumberSetsQuality()
    {
        Player_Controller player = Stage(7);
        AudioSource bgm = GameObject.Find("Bgm_Object2").GetComponent<AudioSource>();
        Play();
        // stagetime_f counts down the remaining time.
        float left = player.stagetime_f;
        Tap(KeyCode.Tab);
        Assert.Equal(1, Player_Controller.pauseflag);
        Assert.True(Text("Text_Pause").enabled);
        Assert.True(Text("Text_PauseControl").enabled);
        Assert.Equal(0.25f, bgm.volume);
        // Pausing sets timeScale to 0 and the music volume to 0.25, and the timer does not move
        // over 120 frames.
        Assert.Equal(0f, Time.timeScale);
        EngineHost.Frames(120);
        Assert.Equal(left, player.stagetime_f);
        Tap(KeyCode.Tab);
        Assert.Equal(0, Player_Controller.pauseflag);
        Assert.False(Text("Text_Pause").enabled);
        Assert.Equal(1f, bgm.volume);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Frame();
        Assert.True(player.stagetime_f < left);

        // Q alone during play does not quit.
        Tap(KeyCode.Q);
        Assert.Null(Fade_Controller.next_scene_id);
        Input.Press(KeyCode.Q);
        KeyCode[] numbers = { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4 };
        // While Q is held, Alpha4 to Alpha1 set quality levels 3 to 0, one below the number.
        for (int i = 3; i >= 0; i--)
        {
            Tap(numbers[i]);
            Assert.Equal(i, QualitySettings.GetQualityLevel());
        }
        Input.Release(KeyCode.Q);

        // Q while paused quits to the title with pauseflag 2. It restores timeScale to 1, so the
        // fade can run.
        Tap(KeyCode.Tab);
        Tap(KeyCode.Q);
        Assert.Equal(2, Player_Controller.pauseflag);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("titlescreen", Fade_Controller.next_scene_id);
        Assert.Equal(2, Fade_Controller.fade_flag);
    }

    [Fact]
    public void J15_ACannonFiresForFiveSecondsAndAllReturnOnceEveryOneIsUsed()
    {
        Player_Controller player = Stage(5);
        // player.ball is the object each shot copies.
        player.ball = Add<MeshRenderer>("ball_prefab").gameObject;
        GameObject[] cannons = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            cannons[i] = new GameObject("cannon") { tag = "cannon" };
            cannons[i].AddComponent<MeshRenderer>();
            cannons[i].AddComponent<BoxCollider>().isTrigger = true;
            cannons[i].transform.position = new Vector3(10f * i + 10f, 0f, 0f);
            cannons[i].transform.eulerAngles = new Vector3(0f, 90f, 0f);
            new GameObject("muzzle").transform.SetParent(cannons[i].transform, false);
            // The player's cannon array is what gets restored once every cannon is used.
            player.cannon[i] = cannons[i];
        }
        Play();
        // Touching a cannon mounts it 1.3 above the player, marks a cannon as used and makes its
        // collider solid.
        Trigger(player, cannons[0]);
        Assert.Same(player.transform, cannons[0].transform.parent);
        Assert.Equal(new Vector3(0f, 1.3f, 0f), cannons[0].transform.localPosition);
        Assert.Equal(1, Player_Controller.cannon_was_used);
        Assert.False(cannons[0].GetComponent<BoxCollider>().isTrigger);
        EngineHost.Seconds(1f);
        // The cannon fires about 10 balls a second, each moving about 16.65 along z.
        GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");
        Assert.InRange(balls.Length, 9, 11);
        Assert.InRange(balls[0].GetComponent<Rigidbody>().velocity.z, 16.6f, 16.7f);
        Assert.True(balls[0].transform.position.z > 1f);
        // Firing lasts 5 seconds: about 49 balls exist at 4.9 seconds, and by 5.1 seconds they are
        // gone and the cannon is hidden.
        EngineHost.Seconds(3.9f);
        Assert.True(cannons[0].GetComponent<MeshRenderer>().enabled);
        Assert.InRange(GameObject.FindGameObjectsWithTag("ball").Length, 48, 50);
        EngineHost.Seconds(0.2f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("ball"));
        Assert.False(cannons[0].GetComponent<MeshRenderer>().enabled);
        Assert.False(cannons[0].GetComponent<BoxCollider>().enabled);

        // Once the second cannon is used up, both return to their start position, rotation and
        // trigger state.
        Trigger(player, cannons[1]);
        EngineHost.Seconds(5.1f);
        for (int i = 0; i < 2; i++)
        {
            Assert.Null(cannons[i].transform.parent);
            Assert.Equal(new Vector3(10f * i + 10f, 0f, 0f), cannons[i].transform.position);
            Assert.Equal(90f, cannons[i].transform.eulerAngles.y, 3);
            Assert.True(cannons[i].GetComponent<MeshRenderer>().enabled);
            Assert.True(cannons[i].GetComponent<BoxCollider>().isTrigger);
        }

        // Each tuple gives the name, the tag, whether contact is a trigger, and whether the ball
        // should be destroyed by it.
        foreach ((string name, string tag, bool trigger, bool vanishes) in new[] {
            ("stage", "Untagged", false, true), ("moveblock", "Untagged", false, true), ("x", "cannon", false, true),
            ("cake", "cake", true, true), ("heart", "Untagged", true, true), ("wall", "Untagged", false, false), ("coppa", "enemy", true, false) })
        {
            CannonBall_Controller ball = Add<CannonBall_Controller>("ball", "ball");
            if (trigger) Trigger(ball, Solid(name, tag)); else Hit(ball, Solid(name, tag), "OnCollisionStay");
            Assert.Equal(vanishes, !ball);
        }
        // A ball touching the enemy is destroyed and retags it as defeated.
        Enemy_Controller coppa = Coppa();
        EngineHost.Frame();
        GameObject shot = Solid("ball", "ball");
        Trigger(coppa, shot);
        Assert.False(shot);
        Assert.Equal("enemy_defeated", coppa.tag);
    }

    [Fact]
    public void J16_RemakeStagePlaysWithItsOwnHudJumpAndEnding()
    {
        // Cake id 1 selects the player's Cake2 mesh.
        Player_Controller.cakeid = 1;
        PlayerRemake_Controller player = RemakeStage(3);
        player.Cake2 = new Mesh();
        Cake();
        GameObject[] cakes = GameObject.FindGameObjectsWithTag("cake");
        EngineHost.Frame();
        Assert.Equal("Stage R3", Text("Text_Stage").text);
        Assert.Equal("リメイクステージ5", Text("Text_StageTitle").text);
        Assert.Equal(Language_Controller.msd_stageselectback, Text("Text_Retry").text);
        Assert.All(cakes, c => Assert.Same(player.Cake2, c.GetComponent<MeshFilter>().mesh));
        Assert.Equal(0.75f, Life());
        Play();
        Assert.False(Text("Text_StageTitle").enabled);

        Rigidbody body = Body(player);
        Solid("floor").transform.position = new Vector3(0f, -0.6f, 0f);
        Tap(KeyCode.Z);
        EngineHost.Frame();
        // The remake player jumps at 13.
        Assert.Equal(13f, body.velocity.y);
        EngineHost.Seconds(0.2f);
        Tap(KeyCode.Z);
        EngineHost.Frame();
        Assert.Equal(13f, body.velocity.y);
        body.velocity = Vector3.zero;
        // Setting the shared platform speed directly gives 15 / 15 × 0.95 = 0.95 after one frame.
        MoveObject2_Controller.MoveSpeed3 = new Vector3(15f, 0f, 0f);
        EngineHost.Frame();
        Assert.Equal(0.95f, body.velocity.x, 4);
        MoveObject2_Controller.MoveSpeed3 = Vector3.zero;
        Input.Press(KeyCode.UpArrow);
        EngineHost.Frames(120);
        Input.Release(KeyCode.UpArrow);
        Assert.InRange(body.velocity.z, 24.9f, 25.1f);

        GameObject block = Solid("keyblock", "keyblock");
        Hit(player, block);
        Assert.True(block);
        Hit(player, Solid("key", "key"));
        Assert.Equal("Key 1", Text("Text_Key").text);
        Hit(player, block);
        Assert.False(block);

        Hit(player, Solid("coppa", "enemy"));
        Assert.Equal(0.5f, Life());
        EngineHost.Seconds(1.05f);
        Trigger(player, Solid("beam", "beam"));
        Assert.Equal(0.25f, Life());
        // Here a heart lifts the gauge from 0.25 to 0.75.
        Trigger(player, Solid("heart"));
        Assert.Equal(0.75f, Life());

        Tap(KeyCode.Tab);
        Assert.Equal(1, PlayerRemake_Controller.pauseflag);
        Assert.Equal(0f, Time.timeScale);
        Tap(KeyCode.Tab);
        Assert.Equal(1f, Time.timeScale);

        Trigger(player, cakes[0]);
        Trigger(player, cakes[1]);
        EngineHost.Frame();
        Assert.Equal(1, PlayerRemake_Controller.stageclearflag);
        Assert.Contains("se_finish", Sounds(player));
        // A remake clear needs no Z: by 3.9 seconds the fade has started, and it ends in stage
        // select.
        EngineHost.Seconds(3.9f);
        Assert.Equal(1, Fade_Controller.fade_flag);
        RunUntilScene("stageselect", 60);
        Assert.Equal("stageselect", SceneManager.GetActiveScene().name);

        EngineHost.Reset();
        player = RemakeStage(1);
        Play();
        // A fall in a remake stage sets missflag 2, and Z returns to stage select instead of
        // retrying.
        player.transform.position = new Vector3(0f, -6f, 0f);
        EngineHost.Frame();
        Assert.Equal(2, PlayerRemake_Controller.missflag);
        EngineHost.Seconds(4.1f);
        Assert.True(Text("Text_Retry").enabled);
        Tap(KeyCode.Z);
        Assert.Equal("stageselect", Fade_Controller.next_scene_id);
    }
}

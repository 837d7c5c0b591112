/*
 * Checks the stage gimmicks: moving platforms, thorns, flashing and collapsing blocks, belts and
 * magma, the slot machine and the number-block puzzles. Each test adds objects with the GameTest
 * helpers, sets Player_Controller.stagestartflag to start the scripts, and then runs EngineHost
 * frames or seconds. It fires collisions with Hit or SendMessage to act as the player or an enemy.
 * Results are read from positions, Rigidbody velocity and kinematic state, renderer and collider
 * state, material names, and the static speeds and flags the scripts share.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GimmickTests : GameTest
{
    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    /// <summary>
    /// A block counts as shown only when both its renderer and its collider are enabled.
    /// </summary>
    static bool Shown(GameObject go) => go.GetComponent<MeshRenderer>().enabled && go.GetComponent<Collider>().enabled;

    /// <summary>
    /// Switches and blocks get a renderer and a collider for Shown to check, and an AudioSource for
    /// Sounds to read.
    /// </summary>
    static GameObject Block(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<MeshCollider>();
        go.AddComponent<AudioSource>();
        return go;
    }

    /// <summary>
    /// A platform bounded between x = -1 and 2, with MoveSpeed 5 on x and an interval of 1.
    /// ridestart picks how it starts, and its sound is already playing so that the script stopping
    /// it can be seen.
    /// </summary>
    static MoveObject_Controller Mover(int ridestart)
    {
        GameObject go = new GameObject("moveblock");
        go.AddComponent<Rigidbody>();
        go.AddComponent<AudioSource>().Play();
        MoveObject_Controller move = go.AddComponent<MoveObject_Controller>();
        move.ridestart = ridestart;
        move.interval = 1f;
        move.MoveSpeed = V(5f, 0f, 0f);
        move.MinPosition = V(-1f, -10f, -10f);
        move.MaxPosition = V(2f, 10f, 10f);
        return move;
    }

    [Fact]
    public void J26_MovingPlatformsStartByTheirModeTurnAtLimitsAndHandOnTheirSpeed()
    {
        GameObject player = Solid("pacco", "Player");
        MoveObject_Controller timer = Mover(0), touch = Mover(1), waiting = Mover(2);
        Player_Controller.stagestartflag = 1;
        // For 0.9 s, less than the interval, no platform moves and each one's sound has been
        // stopped.
        EngineHost.Seconds(0.9f);
        foreach (MoveObject_Controller m in new[] { timer, touch, waiting })
        {
            Assert.Equal(0f, m.transform.position.x);
            Assert.False(m.GetComponent<AudioSource>().isPlaying);
        }
        // By 1.1 s the timed platform (mode 0) is moving at 6 on x, with its sound on.
        EngineHost.Seconds(0.2f);
        Assert.Equal(6f, timer.GetComponent<Rigidbody>().velocity.x, 3);
        Assert.True(timer.GetComponent<AudioSource>().isPlaying);
        // While the player rests on it, the platform hands 0.925 of its speed to the shared
        // MoveSpeed3: 6 * 0.925 = 5.55. Leaving clears it.
        Hit(timer, player, "OnCollisionStay");
        Assert.Equal(6f * 0.925f, MoveObject_Controller.MoveSpeed3.x, 3);
        Hit(timer, player, "OnCollisionExit");
        Assert.Equal(0f, MoveObject_Controller.MoveSpeed3.x);
        // It stops 0.0005 inside the upper bound 2 and falls silent.
        EngineHost.Seconds(0.5f);
        Assert.Equal(2f - 0.0005f, timer.transform.position.x, 3);
        Assert.False(timer.GetComponent<AudioSource>().isPlaying);
        // After waiting it turns back at -6.
        EngineHost.Seconds(1.1f);
        Assert.Equal(-6f, timer.GetComponent<Rigidbody>().velocity.x, 3);
        Assert.True(timer.transform.position.x < 1.9f);

        // Modes 1 and 2 have not moved without contact.
        Assert.Equal(0f, touch.transform.position.x);
        Assert.Equal(0f, waiting.transform.position.x);
        // One touch starts both of them.
        Hit(touch, player, "OnCollisionStay");
        Hit(waiting, player, "OnCollisionStay");
        EngineHost.Seconds(1.2f);
        Assert.True(touch.transform.position.x > 0.5f);
        Assert.True(waiting.transform.position.x > 0.5f);
        Assert.True(waiting.GetComponent<AudioSource>().isPlaying);
        // Mode 1 stops at its limit until the player touches it again.
        EngineHost.Seconds(1f);
        // Mode 1 sits at 2 - 0.0005; a new touch sends it back.
        Assert.Equal(2f - 0.0005f, touch.transform.position.x, 3);
        Hit(touch, player, "OnCollisionStay");
        EngineHost.Seconds(1.2f);
        Assert.True(touch.transform.position.x < 1.5f);

        // MoveObject2 starts on its own at 3 per second and is at about 0.6 on z after 0.2 s.
        GameObject go = new GameObject("moveblock2");
        Rigidbody body = go.AddComponent<Rigidbody>();
        MoveObject2_Controller once = go.AddComponent<MoveObject2_Controller>();
        once.MoveSpeed = V(0f, 0f, 3f);
        once.MinPosition = V(-10f, -10f, -1f);
        once.MaxPosition = V(10f, 10f, 1f);
        EngineHost.Seconds(0.2f);
        Assert.InRange(go.transform.position.z, 0.5f, 0.7f);
        // Contact hands on 3 * 0.95 = 2.85.
        go.SendMessage("OnCollisionStay", new Collision(player));
        Assert.Equal(3f * 0.95f, MoveObject2_Controller.MoveSpeed3.z, 3);
        EngineHost.Seconds(0.3f);
        // It stops just inside the bound z = 1, turns kinematic and stays there.
        float stop = go.transform.position.z;
        Assert.InRange(stop, 0.9f, 1f);
        Assert.True(body.isKinematic);
        EngineHost.Seconds(1f);
        Assert.Equal(stop, go.transform.position.z);
        // Contact after it has stopped hands on 3 * 0.95 * 0.75 = 2.1375; exit clears it.
        go.SendMessage("OnCollisionStay", new Collision(player));
        Assert.Equal(3f * 0.95f * 0.75f, MoveObject2_Controller.MoveSpeed3.z, 3);
        go.SendMessage("OnCollisionExit", new Collision(player));
        Assert.Equal(0f, MoveObject2_Controller.MoveSpeed3.z);
    }

    [Fact]
    public void J27_ThornsWaitMoveTurnBackAtALimitAndFreezeAfterAMiss()
    {
        GameObject go = new GameObject("thorn");
        Rigidbody body = go.AddComponent<Rigidbody>();
        Thorn_Controller thorn = go.AddComponent<Thorn_Controller>();
        thorn.MoveSpeed = V(0f, 4f, 0f);
        thorn.MinPosition = V(-10f, -1f, -10f);
        thorn.MaxPosition = V(10f, 2f, 10f);
        thorn.interval = 1f;
        Player_Controller.stagestartflag = 1;
        // For 0.9 s of the 1 s interval the thorn waits, kinematic at y = 0.
        EngineHost.Seconds(0.9f);
        Assert.Equal(0f, go.transform.position.y);
        Assert.True(body.isKinematic);
        // It then moves up at 4 and reaches just under the upper bound 2 within about 0.6 s of
        // starting.
        EngineHost.Seconds(0.3f);
        Assert.False(body.isKinematic);
        Assert.InRange(go.transform.position.y, 0.5f, 1.2f);
        EngineHost.Seconds(0.4f);
        float top = go.transform.position.y;
        Assert.InRange(top, 1.9f, 2f);
        // It holds at the top for at least 0.8 s, then heads down at -4 and settles just above the
        // lower bound -1.
        EngineHost.Seconds(0.8f);
        Assert.Equal(top, go.transform.position.y);
        EngineHost.Seconds(0.5f);
        Assert.Equal(-4f, body.velocity.y, 3);
        EngineHost.Seconds(1f);
        float bottom = go.transform.position.y;
        Assert.InRange(bottom, -1f, -0.9f);

        // After a miss it freezes: it turns kinematic and keeps the same height for two seconds.
        Player_Controller.missflag = 1;
        EngineHost.Seconds(1.2f);
        Assert.True(body.isKinematic);
        Assert.Equal(bottom, go.transform.position.y);
        EngineHost.Seconds(1f);
        Assert.Equal(bottom, go.transform.position.y);
    }

    static FlashingObject_Controller Flasher()
    {
        // interval is 60, and two Block objects form the pair it swaps.
        FlashingObject_Controller flash = new GameObject("flashing").AddComponent<FlashingObject_Controller>();
        flash.interval = 60f;
        flash.obj1 = Block("obj1");
        flash.obj2 = Block("obj2");
        return flash;
    }

    [Fact]
    public void J28_FlashingBlocksEachSwapAfterThreeFlashesEveryInterval()
    {
        // The flash sound comes from a shared object named FlashSound, not from each block.
        AudioSource sound = Add<AudioSource>("FlashSound");
        FlashingObject_Controller[] blocks = { Flasher(), Flasher() };
        Player_Controller.stagestartflag = 1;
        // Both blocks start with obj1 shown and obj2 hidden; the sound starts between 0.9 and 1.1
        // s.
        EngineHost.Seconds(0.9f);
        Assert.All(blocks, b => Assert.True(Shown(b.obj1) && !Shown(b.obj2)));
        Assert.False(sound.isPlaying);
        EngineHost.Seconds(0.2f);
        Assert.True(sound.isPlaying);
        // At 2.4 s obj1 is still shown, by 2.7 s the pair has swapped, and by 5.3 s it has swapped
        // back.
        EngineHost.Seconds(1.3f);
        Assert.All(blocks, b => Assert.True(Shown(b.obj1) && !Shown(b.obj2)));
        EngineHost.Seconds(0.3f);
        Assert.All(blocks, b => Assert.True(!Shown(b.obj1) && Shown(b.obj2)));
        EngineHost.Seconds(2.6f);
        Assert.All(blocks, b => Assert.True(Shown(b.obj1) && !Shown(b.obj2)));
    }

    [Fact]
    public void J29_ACollapseBlockFallsOncePlayerStandingAddsUpPastItsLimit()
    {
        Rigidbody body = Add<Rigidbody>("collapse");
        body.isKinematic = true;
        // col_limit is 1, and the frame lets the script start before any contacts are sent.
        body.gameObject.AddComponent<CollapseBlock_Controller>().col_limit = 1f;
        EngineHost.Frame();
        GameObject player = Solid("pacco", "Player");
        // Thirty player contacts do not make it fall, and sixty enemy contacts add nothing.
        for (int i = 0; i < 30; i++) Hit(body, player, "OnCollisionStay");
        for (int i = 0; i < 60; i++) Hit(body, Solid("coppa", "enemy"), "OnCollisionStay");
        Assert.True(body.isKinematic);
        // At 59 player contacts it still holds; by the 61st the block falls and is no longer
        // kinematic.
        for (int i = 0; i < 29; i++) Hit(body, player, "OnCollisionStay");
        Assert.True(body.isKinematic);
        Hit(body, player, "OnCollisionStay");
        Hit(body, player, "OnCollisionStay");
        Assert.False(body.isKinematic);
    }

    static Magma_Controller Magma(int mode)
    {
        Magma_Controller magma = Add<MeshRenderer>("magma").gameObject.AddComponent<Magma_Controller>();
        magma.mode = mode;
        magma.updownspeed = 0.1f;
        magma.updownwidth = 2f;
        magma.upspeed = magma.downspeed = 0.5f;
        magma.minheight = -3f;
        magma.maxheight = 3f;
        return magma;
    }

    [Fact]
    public void J30_BeltsScrollAndMagmaBobsRisesOrSinksByModeAndItsSwitchTurnsRisingToSinking()
    {
        Beltconveyor_Controller belt = Add<Beltconveyor_Controller>("beltconveyor");
        belt.obj_belt_n = Add<MeshRenderer>("beltconveyor_n").gameObject;
        belt.obj_belt_s = Add<MeshRenderer>("beltconveyor_s").gameObject;
        belt.obj_belt_w = Add<MeshRenderer>("beltconveyor_w").gameObject;
        belt.obj_belt_e = Add<MeshRenderer>("beltconveyor_e").gameObject;
        GameObject[] faces = { belt.obj_belt_n, belt.obj_belt_s, belt.obj_belt_w, belt.obj_belt_e };
        Magma_Controller magma = Magma(0);
        Player_Controller.stagestartflag = 1;
        // Each belt face's texture offset on y is -0.3 after 4 frames and 0.9 after 12.
        EngineHost.Frames(4);
        Assert.All(faces, f => Assert.Equal(-0.3f, f.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y, 4));
        EngineHost.Frames(8);
        Assert.All(faces, f => Assert.Equal(0.9f, f.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y, 4));
        // Mode 0 bobs: y is sin(phase) * updownwidth 2, with the phase advancing updownspeed 0.1
        // per frame, giving 1.1 after 12 frames and 1.5 after 16. The texture scrolls 0.005 per
        // frame on x, which is 0.06 after 12.
        Assert.Equal(Mathf.Sin(1.1f) * 2f, magma.transform.position.y, 3);
        Assert.Equal(0.005f * 12f, magma.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x, 4);
        EngineHost.Frames(4);
        Assert.Equal(Mathf.Sin(1.5f) * 2f, magma.transform.position.y, 3);

        // In mode 0 the switch changes nothing and stays shown.
        GameObject player = Solid("pacco", "Player");
        MagmaSwitchPush_Controller button = Clips(Block("magma_switch").AddComponent<MagmaSwitchPush_Controller>());
        Hit(button, player);
        Assert.Equal(0, Magma_Controller._mode);
        Assert.True(Shown(button.gameObject));

        // Reset clears the scene for a second magma, set to mode 1.
        EngineHost.Reset();
        magma = Magma(1);
        button = Clips(Block("magma_switch").AddComponent<MagmaSwitchPush_Controller>());
        player = Solid("pacco", "Player");
        // Within 0.2 s it rises to maxheight 3.
        EngineHost.Seconds(0.2f);
        Assert.Equal(3f, magma.transform.position.y);
        // An enemy contact is ignored. The player's contact sets the shared _mode to 2, hides the
        // switch and plays se_switch once, and a second press plays nothing.
        Hit(button, Solid("coppa", "enemy"));
        Assert.Equal(1, Magma_Controller._mode);
        Hit(button, player);
        Assert.Equal(2, Magma_Controller._mode);
        Assert.False(Shown(button.gameObject));
        Assert.Equal(new[] { "se_switch" }, Sounds(button));
        Hit(button, player);
        Assert.Single(Sounds(button));
        // The magma then sinks, passing y = 0 within 0.1 s and resting at minheight -3 by 0.3 s.
        EngineHost.Seconds(0.1f);
        Assert.InRange(magma.transform.position.y, -0.1f, 0.1f);
        EngineHost.Seconds(0.2f);
        Assert.Equal(-3f, magma.transform.position.y);
    }

    [Fact]
    public void J31_SlotReelsStopBySwitchAndThreeEqualNumbersOpenTheDoorElseACoppaIsReleased()
    {
        GameObject player = Solid("pacco", "Player");
        string[] sides = { "l", "c", "r" };
        // Left, centre and right reels with their switches (ids 0 to 2), plus three coppas whose
        // scripts are disabled, so only the slot's release can move them.
        MeshRenderer[] panels = sides.Select(s => Add<MeshRenderer>("number_panel_" + s)).ToArray();
        GameObject[] switches = sides.Select(s => Block("switch_" + s + "_off")).ToArray();
        for (int i = 0; i < 3; i++) Clips(switches[i].AddComponent<SlotSwitchPush_Controller>()).obj_switchid = i;
        Enemy_Controller[] coppas = Enumerable.Range(1, 3).Select(i => Coppa("coppa" + i)).ToArray();
        foreach (Enemy_Controller c in coppas) c.enabled = false;
        // Ten materials named 0 to 9 are the reel faces, so a panel's number is read from its
        // material name.
        Material[] numbers = Enumerable.Range(0, 10).Select(i => new Material { name = i.ToString() }).ToArray();
        SlotSwitch_Controller slot = Clips(Add<AudioSource>("slot").gameObject.AddComponent<SlotSwitch_Controller>());
        slot.obj_slot_num = numbers;
        Rigidbody door = Add<Rigidbody>("slotdoor");
        door.isKinematic = true;
        door.gameObject.AddComponent<AudioSource>();
        SlotDoor_Controller doorScript = Clips(door.gameObject.AddComponent<SlotDoor_Controller>());
        doorScript.MoveSpeed = V(0f, 3f, 0f);
        doorScript.MinPosition = V(-1f, -1f, -1f);
        doorScript.MaxPosition = V(1f, 2f, 1f);
        Player_Controller.stagestartflag = 1;
        EngineHost.Seconds(0.5f);
        // All reels show 6 after 0.5 s.
        Assert.All(panels, p => Assert.Equal("6", p.material.name));

        // Four failed spins. Each one stops the left reel, waits 5 frames so the centre reel has
        // moved on, then stops the other two.
        for (int miss = 0; miss < 4; miss++)
        {
            Hit(switches[0].GetComponent<SlotSwitchPush_Controller>(), player);
            Assert.False(Shown(switches[0]));
            EngineHost.Frames(5);
            Assert.NotEqual(panels[0].material.name, panels[1].material.name);
            Hit(switches[1].GetComponent<SlotSwitchPush_Controller>(), player);
            Hit(switches[2].GetComponent<SlotSwitchPush_Controller>(), player);
            EngineHost.Frame();
            // Each miss plays se_ng and releases one more coppa, in order; after the third miss
            // all three are out.
            Assert.Equal(miss + 1, Sounds(slot).Count(s => s == "se_ng"));
            for (int c = 0; c < 3; c++)
            {
                Assert.Equal(c <= miss, !coppas[c].GetComponent<Rigidbody>().isKinematic);
                Assert.Equal(c <= miss ? 1 : 0, coppas[c].moveflag);
            }
            string shown = panels[1].material.name;
            // For 1.9 s the reels stay stopped and the switches hidden. By 2.1 s the switches are
            // back, and 5 frames later the centre reel is turning again.
            EngineHost.Seconds(1.9f);
            Assert.Equal(shown, panels[1].material.name);
            Assert.All(switches, s => Assert.False(Shown(s)));
            EngineHost.Seconds(0.2f);
            Assert.All(switches, s => Assert.True(Shown(s)));
            EngineHost.Frames(5);
            Assert.NotEqual(shown, panels[1].material.name);
        }

        // Each reel is stopped when it shows 3.
        for (int f = 0; f < 120 && SlotDoor_Controller.flag != 2; f++)
        {
            // For up to 120 frames, each shown switch is pressed on a frame when its reel shows 3.
            for (int i = 0; i < 3; i++)
                if (Shown(switches[i]) && panels[i].material.name == "3") Hit(switches[i].GetComponent<SlotSwitchPush_Controller>(), player);
            EngineHost.Frame();
        }
        // Three 3s give se_ok, no fifth se_ng, door flag 2 and se_door. The door rises at 3 and
        // stops just inside y = 2, kinematic again.
        Assert.All(panels, p => Assert.Equal("3", p.material.name));
        Assert.Contains("se_ok", Sounds(slot));
        Assert.Equal(4, Sounds(slot).Count(s => s == "se_ng"));
        Assert.Equal(2, SlotDoor_Controller.flag);
        Assert.Contains("se_door", Sounds(doorScript));
        Assert.False(door.isKinematic);
        EngineHost.Seconds(1f);
        Assert.Equal(2f - 0.0005f, door.transform.position.y, 3);
        Assert.True(door.isKinematic);
    }

    [Fact]
    public void J32_NumberBlocksCountAndEachSwitchChecksItsCode()
    {
        GameObject player = Solid("pacco", "Player");
        Material[] numbers = Enumerable.Range(0, 10).Select(i => new Material()).ToArray();
        ChangeNumberBlock_Controller NumberBlock()
        {
            ChangeNumberBlock_Controller block = Add<MeshRenderer>("numberblock").gameObject.AddComponent<ChangeNumberBlock_Controller>();
            block.obj_mat_num = numbers;
            return block;
        }
        ChangeNumberBlock_Controller counted = NumberBlock();
        // Eleven hits from above, with the contact normal pointing up, count to 11 and wrap to 1;
        // a side hit and an enemy hit add nothing.
        for (int i = 0; i < 11; i++) Hit(counted, player, "OnCollisionEnter", V(0f, 1f, 0f));
        Hit(counted, player, "OnCollisionEnter", V(1f, 0f, 0f));
        Hit(counted, Solid("coppa", "enemy"), "OnCollisionEnter", V(0f, 1f, 0f));
        Assert.Equal(1, counted.now_num);
        Assert.Same(numbers[1], counted.GetComponent<MeshRenderer>().material);

        Enemy_Controller[] coppas = Enumerable.Range(1, 4).Select(i => Coppa("coppa" + i)).ToArray();
        foreach (Enemy_Controller c in coppas) c.enabled = false;
        // Each tuple holds the switch id, the code to set on its blocks, and how many of the 8
        // boxes drop on success. Ids 0 to 2 use ChangeNumberBlockSwitch; id 3 uses the final
        // switch, which has one box.
        var puzzles = new[] { (0, new[] { 2, 4, 7, 1 }, 3), (1, new[] { 8, 3, 0, 6, 5, 9 }, 2), (2, new[] { 9, 6, 3, 1, 4, 5, 0, 8, 7, 2 }, 7), (3, new[] { 9, 8, 6, 3, 9, 4 }, 1) };
        foreach ((int id, int[] code, int drops) in puzzles)
        {
            ChangeNumberBlock_Controller[] blocks = code.Select(_ => NumberBlock()).ToArray();
            Rigidbody[] boxes = Enumerable.Range(0, 8).Select(_ => Add<Rigidbody>("magicbox")).ToArray();
            foreach (Rigidbody b in boxes) b.isKinematic = true;
            GameObject sw = Block("switch" + id);
            Component check;
            if (id < 3)
            {
                ChangeNumberBlockSwitch_Controller s = Clips(sw.AddComponent<ChangeNumberBlockSwitch_Controller>());
                s.id = id;
                s.cnbc = blocks;
                s.mb_obj = boxes.Select(b => b.gameObject).ToArray();
                check = s;
            }
            else
            {
                ChangeNumberBlockSwitchFinal_Controller s = Clips(sw.AddComponent<ChangeNumberBlockSwitchFinal_Controller>());
                s.cnbc = blocks;
                s.mb_obj = boxes[0].gameObject;
                check = s;
            }
            EngineHost.Frame();
            // Pressed before the code is entered, the switch hides and plays se_switch and se_ng.
            // It releases coppa id, while the later coppas stay kinematic.
            Hit(check, player);
            Assert.False(Shown(sw));
            Assert.Equal(new[] { "se_switch", "se_ng" }, Sounds(check));
            Assert.False(coppas[id].GetComponent<Rigidbody>().isKinematic);
            Assert.Equal(1, coppas[id].moveflag);
            Assert.All(coppas.Skip(id + 1), c => Assert.True(c.GetComponent<Rigidbody>().isKinematic));
            // After the code is entered, a press at 1.9 s, while the switch is still hidden, plays
            // nothing more.
            for (int i = 0; i < code.Length; i++) blocks[i].now_num = code[i];
            EngineHost.Seconds(1.9f);
            Hit(check, player);
            Assert.Equal(2, Sounds(check).Length);
            EngineHost.Seconds(0.2f);
            Assert.True(Shown(sw));
            // Once the switch is shown again at 2.1 s, a press plays se_switch and se_ok and drops
            // exactly the first drops boxes; 2.5 s later the switch is hidden.
            Hit(check, player);
            Assert.Equal(new[] { "se_switch", "se_ng", "se_switch", "se_ok" }, Sounds(check));
            Assert.Equal(drops, boxes.Count(b => !b.isKinematic));
            Assert.All(boxes.Take(drops), b => Assert.False(b.isKinematic));
            EngineHost.Seconds(2.5f);
            Assert.False(Shown(sw));
        }
    }
}

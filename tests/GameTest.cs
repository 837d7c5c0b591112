/*
 * Base class for the tests. Its constructor moves the process into a fresh temporary folder,
 * clears the engine through EngineHost.Reset, and sets the static flags and save fields back to
 * their starting values; Dispose undoes the folder change and deletes the folder. The helpers
 * build the scene objects the scripts look up by name or tag, and they send collision and trigger
 * messages. They also read results back from HUD components and recorded one-shot sounds.
 * StageScene writes save data and loads a scene before adding objects, and Stage and RemakeStage
 * add the player script to the object it returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Each test runs in a fresh folder, from a clean world, with the static flags that a scene's Start
// would reset set back.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// The starting directory is restored in Dispose before the temporary folder is deleted.
    /// </summary>
    readonly string home = Directory.GetCurrentDirectory();
    /// <summary>
    /// A GUID in N format, 32 hex digits, gives each test instance its own folder name.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(folder);
        // Relative file paths, such as the save data written by StageScene, resolve into the
        // temporary folder.
        Directory.SetCurrentDirectory(folder);
        EngineHost.Reset();
        // Resets the private static created field of both scripts. GetField returns null, and the
        // call throws, if either type lacks that field.
        foreach (Type t in new[] { typeof(BgmObject_Controller), typeof(ButtonSound_Controller) })
            t.GetField("created", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        SaveData_Controller.save_nowstage = 1;
        SaveData_Controller.save_nowlife = 3;
        SaveData_Controller.save_ambientocclusion = 1;
        SaveData_Controller.save_bloom = 1;
        SaveData_Controller.save_antialiasing = 1;
        SaveData_Controller.save_language = 0;
        Language_Controller.SetLang(0);
        Fade_Controller.fade_flag = 1;
        Fade_Controller.next_scene_id = null;
        TitleScene_Controller._stageplaymode = 0;
        Player_Controller.cakeid = 0;
        // The chained assignment sets all four flags to 0.
        Player_Controller.stagestartflag = Player_Controller.stageclearflag = Player_Controller.missflag = Player_Controller.pauseflag = 0;
        PlayerRemake_Controller.stagestartflag = PlayerRemake_Controller.stageclearflag = PlayerRemake_Controller.missflag = PlayerRemake_Controller.pauseflag = 0;
        Player_Controller.cannon_was_used = Player_Controller.timestopflag = 0;
        MoveObject_Controller.MoveSpeed3 = MoveObject2_Controller.MoveSpeed3 = Vector3.zero;
        BossKilledBlock_Controller.flag = SlotDoor_Controller.flag = 0;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.SetCurrentDirectory(home);
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Makes a new object with the given name and tag, adds one T to it and returns that component.
    /// </summary>
    protected static T Add<T>(string name, string tag = "Untagged") where T : Component, new()
    {
        GameObject go = new GameObject(name) { tag = tag };
        return go.AddComponent<T>();
    }

    protected static Text Text(string name) => GameObject.Find(name).GetComponent<Text>();

    // A key pressed for one frame.
    protected static void Tap(KeyCode key)
    {
        Input.Press(key);
        EngineHost.Frame();
        // The key is released after the frame, so the next frame sees it up.
        Input.Release(key);
    }

    /// <summary>
    /// Sends the collision message, OnCollisionEnter by default, with a Collision made from the
    /// other object and any contact normals given.
    /// </summary>
    protected static void Hit(Component target, GameObject other, string message = "OnCollisionEnter", params Vector3[] normals) =>
        target.gameObject.SendMessage(message, new Collision(other, normals));

    /// <summary>
    /// Stops at the frame cap without failing; the caller checks the scene.
    /// </summary>
    protected static void RunUntilScene(string scene, int frames = 200)
    {
        for (int i = 0; i < frames && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != scene; i++) EngineHost.Frame();
    }

    protected static readonly string[] Hud = { "Text_Stage", "Text_StageTitle", "Text_Time", "Text_Cake", "Text_Key", "Text_Key2", "Text_Key3", "Text_StageClear",
        "Text_Miss", "Text_Retry", "Text_NextStage", "Text_Pause", "Text_PauseControl", "Text_TimeFew", "Text_BossName" };

    // A stage scene as the engine loads it: the HUD, the music, the fade and the player object
    // (Rigidbody, SphereCollider, AudioSource, Animator, a body and a face child).
    protected static GameObject StageScene(string scene)
    {
        SaveData_Controller.WriteSaveData();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        // Every HUD text starts disabled except Text_StageTitle.
        foreach (string name in Hud) Add<Text>(name).enabled = name == "Text_StageTitle";
        Add<RawImage>("RawImage_Life");
        Add<Image>("FadePanel");
        Add<AudioSource>("Button_SoundObject");
        Add<AudioSource>("Bgm_Object2");
        new GameObject("Main Camera");
        Add<Fade_Controller>("SceneController");
        GameObject player = new GameObject("pacco") { tag = "Player" };
        player.AddComponent<Rigidbody>().isKinematic = true;
        player.AddComponent<SphereCollider>();
        player.AddComponent<AudioSource>();
        player.AddComponent<Animator>();
        new GameObject("body").transform.parent = player.transform;
        Add<MeshRenderer>("face").transform.parent = player.transform;
        // A stage with no cakes would clear as soon as it starts.
        Cake().transform.position = new Vector3(100f, 0f, 100f);
        return player;
    }

    protected static Player_Controller Stage(int stageid, float seconds = 120f)
    {
        // The scene name is stage plus the id, such as stage3 for id 3; the timer starts at
        // seconds, 120 by default.
        Player_Controller player = Clips(StageScene("stage" + stageid).AddComponent<Player_Controller>());
        player.stageid = stageid;
        player.stagetime_f = seconds;
        player.missface = new Material();
        return player;
    }

    protected static PlayerRemake_Controller RemakeStage(int stageid)
    {
        PlayerRemake_Controller player = Clips(StageScene("remakestage" + stageid).AddComponent<PlayerRemake_Controller>());
        player.stageid = stageid;
        player.stagetime_f = 60f;
        player.missface = new Material();
        return player;
    }

    // Runs frames until the player's 3 s start has passed.
    protected static void Play()
    {
        EngineHost.Frame();
        // Runs at least one frame, then up to 200 more until either player's stagestartflag is
        // set; it returns quietly if neither is.
        for (int i = 0; i < 200 && Player_Controller.stagestartflag == 0 && PlayerRemake_Controller.stagestartflag == 0; i++) EngineHost.Frame();
    }

    // Gives every sound field of a script its own clip, named after the field.
    protected static T Clips<T>(T script) where T : Component
    {
        // Reads the public fields of the compile-time type T, so a script passed through a
        // base-typed variable gets clips only for the base type's fields.
        foreach (FieldInfo f in typeof(T).GetFields())
            if (f.FieldType == typeof(AudioClip)) f.SetValue(script, new AudioClip { name = f.Name });
        return script;
    }

    /// <summary>
    /// Names of the clips played as one-shots on the object's AudioSource, in the order recorded.
    /// </summary>
    protected static string[] Sounds(Component c) => c.GetComponent<AudioSource>().oneShots.Select(a => a.name).ToArray();

    /// <summary>
    /// Horizontal uv offset of the life image.
    /// </summary>
    protected static float Life() => GameObject.Find("RawImage_Life").GetComponent<RawImage>().uvRect.x;

    protected static GameObject Cake(string name = "cake")
    {
        GameObject cake = new GameObject(name) { tag = "cake" };
        cake.AddComponent<MeshFilter>();
        cake.AddComponent<MeshRenderer>();
        cake.AddComponent<BoxCollider>().isTrigger = true;
        return cake;
    }

    protected static void Trigger(Component target, GameObject other, string message = "OnTriggerEnter") =>
        target.gameObject.SendMessage(message, other.GetComponent<Collider>() ?? other.AddComponent<BoxCollider>());

    protected static GameObject Solid(string name, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.AddComponent<BoxCollider>();
        return go;
    }

    // A coppa enemy: Rigidbody, SphereCollider, Animator, a coppa_forward child and a face child.
    protected static Enemy_Controller Coppa(string name = "coppa", float x = 0f, float z = 10f)
    {
        GameObject coppa = new GameObject(name) { tag = "enemy" };
        coppa.transform.position = new Vector3(x, 0f, z);
        coppa.AddComponent<Rigidbody>().isKinematic = true;
        coppa.AddComponent<SphereCollider>();
        coppa.AddComponent<Animator>();
        // Child order matters: coppa_forward is child 0 and coppa_face is child 1, which the
        // knock-out check reads by index.
        new GameObject("coppa_forward").transform.parent = coppa.transform;
        Add<MeshRenderer>("coppa_face").transform.parent = coppa.transform;
        Enemy_Controller enemy = coppa.AddComponent<Enemy_Controller>();
        enemy.speed = 5f;
        enemy.rotspeed = 2f;
        enemy.MinPosition = new Vector2(-100f, -100f);
        enemy.MaxPosition = new Vector2(100f, 100f);
        enemy.killedface = new Material();
        return enemy;
    }
}

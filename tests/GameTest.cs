using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Each test runs in a fresh folder, from a clean world, with the static flags that a scene's Start
// would reset set back.
public abstract class GameTest : IDisposable
{
    readonly string home = Directory.GetCurrentDirectory();
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        EngineHost.Reset();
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
        Player_Controller.stagestartflag = Player_Controller.stageclearflag = Player_Controller.missflag = Player_Controller.pauseflag = 0;
        PlayerRemake_Controller.stagestartflag = PlayerRemake_Controller.stageclearflag = PlayerRemake_Controller.missflag = PlayerRemake_Controller.pauseflag = 0;
        Player_Controller.cannon_was_used = Player_Controller.timestopflag = 0;
        MoveObject_Controller.MoveSpeed3 = MoveObject2_Controller.MoveSpeed3 = Vector3.zero;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.SetCurrentDirectory(home);
        Directory.Delete(folder, true);
    }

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
        Input.Release(key);
    }

    protected static void Hit(Component target, GameObject other, string message = "OnCollisionEnter", params Vector3[] normals) =>
        target.gameObject.SendMessage(message, new Collision(other, normals));

    protected static void RunUntilScene(string scene, int frames = 200)
    {
        for (int i = 0; i < frames && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != scene; i++) EngineHost.Frame();
    }
}

/*
 * Drives the menu scenes through a test engine host. Each test resets or loads a scene, adds the
 * named objects that the controllers look up, runs frames, and then checks the static state the
 * controllers leave behind, such as Fade_Controller.next_scene_id and fade_flag,
 * TitleScene_Controller._stageplaymode and the SaveData_Controller fields. Title builds the title
 * scene, whose startup reads or writes save.dat, so the save-file checks go through it. A button
 * press sets the next scene and fade_flag 2, and further frames must run before that scene is
 * loaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Title adds a Text for each of these names so the language controller has targets to fill; J1
    /// later reads Text_Beginning to see which language was loaded.
    /// </summary>
    static readonly string[] TitleTexts = { "Text_GameTitle", "Text_Beginning", "Text_Continuation", "Text_Option", "Text_Copyright", "Text_Information" };
    static readonly string[] TitleButtons = { "Button_Beginning", "Button_Continuation", "Button_Option" };

    // The title scene as the example builds it; one frame runs Awake and Start.
    static TitleScene_Controller Title()
    {
        EngineHost.Reset();
        SceneManager.LoadScene("titlescreen");
        Add<Image>("FadePanel");
        foreach (string name in TitleTexts) Add<Text>(name);
        // ErrorSaveData starts disabled so the corrupt-file cases can see the title scene turn it
        // on.
        Add<Text>("ErrorSaveData").enabled = false;
        foreach (string name in TitleButtons) Add<Button>(name);
        Add<AudioSource>("Button_SoundObject");
        // Giving the music object BgmObject_Controller matters because J4 shows the first such
        // object outlives scene loads.
        Add<AudioSource>("Bgm_Object").gameObject.AddComponent<BgmObject_Controller>();
        GameObject scene = new GameObject("SceneController");
        scene.AddComponent<SaveData_Controller>();
        scene.AddComponent<Language_Controller>();
        scene.AddComponent<Fade_Controller>();
        TitleScene_Controller title = scene.AddComponent<TitleScene_Controller>();
        EngineHost.Frame();
        return title;
    }

    [Fact]
    public void J1_SaveFileIsWrittenSignedLoadedAndChecked()
    {
        // Building the title scene leaves a save.dat laid out as 8 ASCII bytes, a 16-bit value, a
        // 32-byte HMAC-SHA256 and then the 6 payload bytes.
        Title();
        byte[] file = File.ReadAllBytes("save.dat");
        // The key is a private constant of SaveData_Controller, read by reflection so the test can
        // recompute the signature.
        string key = (string)typeof(SaveData_Controller).GetField("cryptokey", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
        byte[] data = { 1, 3, 1, 1, 1, 0 };
        Assert.Equal("CPGDSAVE", Encoding.ASCII.GetString(file, 0, 8));
        // On a little-endian host, 275 is stored as 0x13 at offset 8 and 0x01 at offset 9; the
        // tamper cases below depend on this.
        Assert.Equal(275, BitConverter.ToInt16(file, 8));
        // The signature covers only the payload from offset 42, not the header, and the 10..42
        // range matches the 32-byte SHA-256 output.
        Assert.Equal(new HMACSHA256(Encoding.ASCII.GetBytes(key)).ComputeHash(data), file[10..42]);
        Assert.Equal(data, file[42..]);
        Assert.False(Text("ErrorSaveData").enabled);

        SaveData_Controller.save_nowstage = 7;
        SaveData_Controller.save_language = 1;
        SaveData_Controller.WriteSaveData();
        // The statics are zeroed so that the next Title can only get 7 back by reading the file;
        // language 1 then gives the English "Beginning".
        SaveData_Controller.save_nowstage = SaveData_Controller.save_language = 0;
        Title();
        Assert.Equal(7, SaveData_Controller.save_nowstage);
        Assert.Equal("Beginning", Text("Text_Beginning").text);
        byte[] good = File.ReadAllBytes("save.dat");

        // Each tuple is an offset, a byte to write and the expected error code. 'X' at 0 breaks
        // the ASCII header and gives Code:0. At 8 the value also sets byte 9 to 1, so 255 gives
        // 0x01FF = 511 and 20 gives 0x0114 = 276, and clearing byte 9 gives 0x13 = 19; all three
        // differ from 275 and give Code:1. Offset 44 is the third payload byte, so changing it
        // breaks the HMAC and gives Code:2.
        foreach ((int at, byte value, int code) in new[] { (0, (byte)'X', 0), (8, (byte)255, 1), (9, (byte)0, 1), (8, (byte)20, 1), (44, (byte)0, 2) })
        {
            // Cloning keeps each case to a single change from the good file.
            byte[] bad = (byte[])good.Clone();
            if (at == 8) { bad[8] = value; bad[9] = 1; } else bad[at] = value;
            File.WriteAllBytes("save.dat", bad);
            Title();
            Assert.True(Text("ErrorSaveData").enabled);
            Assert.Equal("Code:" + code, Text("ErrorSaveData").text);
            // Any rejected file also makes all three title buttons non-interactable.
            Assert.All(TitleButtons, b => Assert.False(GameObject.Find(b).GetComponent<Button>().interactable));
        }
    }

    [Fact]
    public void J2_LanguageFillsTheActiveSceneAndTheDropdownChangesIt()
    {
        // The language is saved before the option scene loads, so Start fills the labels in
        // English and moves the dropdown to index 1.
        SaveData_Controller.save_language = 1;
        SceneManager.LoadScene("option");
        string[] names = { "Text_GameTitle", "Text_Option", "Text_Back", "Label_AmbientOcclusion", "Label_Bloom", "Label_Antialiasing", "Label_Language" };
        foreach (string name in names) Add<Text>(name);
        Dropdown dropdown = Add<Dropdown>("Dropdown_Language");
        Language_Controller language = Add<Language_Controller>("SceneController");
        EngineHost.Frame();
        Assert.Equal(new[] { "CakePacPacGame DX", "Option", "Back", "AmbientOcclusion", "Bloom", "Antialiasing", "Language" }, names.Select(n => Text(n).text));
        Assert.Equal(1, dropdown.value);

        dropdown.value = 0;
        // The handler is called directly, as the dropdown event would call it; it stores 0 in
        // save_language and relabels the scene in Japanese at once.
        language.DropdownValueChanged(dropdown);
        Assert.Equal(0, SaveData_Controller.save_language);
        Assert.Equal("オプション", Text("Text_Option").text);
        Assert.Equal("げんご", Text("Label_Language").text);

        // save_language stays 0 across the load, so the stage's boss name comes out in Japanese.
        SceneManager.LoadScene("stage30");
        Add<Text>("Text_BossName");
        Add<Language_Controller>("SceneController");
        EngineHost.Frame();
        Assert.Equal("きょだいアイゴースト", Text("Text_BossName").text);
    }

    [Fact]
    public void J3_TitleButtonsSetThePlayModeAndFadeToTheirScene()
    {
        TitleScene_Controller title = Title();
        // Building the title scene sets the target frame rate to 60.
        Assert.Equal(60, Application.targetFrameRate);
        // While fade_flag is still 0 the screen is fading in, so the press is ignored: no click
        // and no change to the flag.
        title.Button_Continuation();
        Assert.Equal(0, Fade_Controller.fade_flag);
        Assert.False(GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().isPlaying);
        // Waiting on a scene that is never loaded, for at most 40 frames, lets the fade-in finish
        // before the buttons react.
        RunUntilScene("none", 40);

        // Continue sets play mode 1 and disables the other two buttons while the click plays.
        title.Button_Continuation();
        Assert.Equal(1, TitleScene_Controller._stageplaymode);
        Assert.False(GameObject.Find("Button_Beginning").GetComponent<Button>().enabled);
        Assert.False(GameObject.Find("Button_Option").GetComponent<Button>().enabled);
        Assert.True(GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().isPlaying);
        // Once the fade-out has begun, a second button cannot replace the target, so "cakechoice"
        // from Continue stays.
        title.Button_Option();
        Assert.Equal("cakechoice", Fade_Controller.next_scene_id);
        RunUntilScene("cakechoice");
        Assert.Equal("cakechoice", SceneManager.GetActiveScene().name);

        title = Title();
        RunUntilScene("none", 40);
        // Beginning leads the same way but with play mode 0.
        title.Button_Beginning();
        Assert.Equal(0, TitleScene_Controller._stageplaymode);
        Assert.False(GameObject.Find("Button_Continuation").GetComponent<Button>().enabled);

        title = Title();
        RunUntilScene("none", 40);
        title.Button_Option();
        RunUntilScene("option");
        Assert.Equal("option", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J4_ScenesFadeInAndOutAndTheFirstMusicAndClickAreKept()
    {
        SceneManager.LoadScene("cakechoice");
        Image panel = Add<Image>("FadePanel");
        AudioSource bgm = Add<AudioSource>("Bgm_Object");
        bgm.gameObject.AddComponent<BgmObject_Controller>();
        bgm.Play();
        AudioSource bgm2 = Add<AudioSource>("Bgm_Object2");
        AudioSource click = Add<AudioSource>("Button_SoundObject");
        click.gameObject.AddComponent<ButtonSound_Controller>();
        ButtonPush_Controller push = Add<ButtonPush_Controller>("Button_Back");
        Add<Fade_Controller>("SceneController");

        EngineHost.Frame();
        // Alpha falls by 2/60 per frame, so one frame gives 1 − 2/60 ≈ 0.967 and it reaches 0 at
        // frame 30. fade_flag is still 0 after 29 frames and is 1 after 31.
        Assert.Equal(1f - 2f / 60f, panel.color.a, 4);
        Assert.True(bgm2.isPlaying);
        // A scene with its own Bgm_Object2 plays that music and stops the carried-over Bgm_Object.
        Assert.False(bgm.isPlaying);
        EngineHost.Frames(28);
        Assert.Equal(0, Fade_Controller.fade_flag);
        EngineHost.Frames(2);
        Assert.Equal(1, Fade_Controller.fade_flag);
        Assert.Equal(0f, panel.color.a, 4);

        // ButtonPush_Controller plays the shared click; it is called with no event data.
        push.OnPointerClick(null);
        Assert.True(click.isPlaying);

        Fade_Controller.next_scene_id = "stageselect";
        // Setting fade_flag to 2 starts a fade-out of the same length, and the scene loads between
        // frames 30 and 31.
        Fade_Controller.fade_flag = 2;
        EngineHost.Frames(29);
        Assert.Equal("cakechoice", SceneManager.GetActiveScene().name);
        EngineHost.Frames(2);
        Assert.Equal("stageselect", SceneManager.GetActiveScene().name);
        // Unity objects compare false once destroyed: the first music and the click survive the
        // load, and Bgm_Object2 does not.
        Assert.True(bgm);
        Assert.True(click);
        Assert.False(bgm2);

        // A second Bgm_Object made while the first exists is not kept; it is gone after the next
        // load while the original remains.
        AudioSource secondBgm = Add<AudioSource>("Bgm_Object");
        secondBgm.gameObject.AddComponent<BgmObject_Controller>();
        EngineHost.Frame();
        SceneManager.LoadScene("titlescreen");
        Assert.False(secondBgm);
        Assert.True(bgm);
    }

    [Fact]
    public void J5_CakeChoiceSetsTheCakeAndTheNextSceneByPlayMode()
    {
        CakeChoice_Controller choice = Add<CakeChoice_Controller>("SceneController");
        AudioSource click = Add<AudioSource>("Button_SoundObject");
        // The three cake buttons are gathered as delegates so one loop can check each of them.
        Action[] cakes = { choice.Button_Cake1, choice.Button_Cake2, choice.Button_Cake3 };
        for (int i = 0; i < 3; i++)
        {
            // With fade_flag 2 a fade-out is under way, so the press must neither click nor set a
            // scene.
            Fade_Controller.fade_flag = 2;
            click.Stop();
            cakes[i]();
            Assert.False(click.isPlaying);
            Assert.Null(Fade_Controller.next_scene_id);

            // i % 2 alternates the play mode: cakes 0 and 2 use mode 0 and go to stage1, and cake
            // 1 uses mode 1 and goes to stageselect. cakeid is the 0-based button index.
            TitleScene_Controller._stageplaymode = i % 2;
            Fade_Controller.fade_flag = 1;
            cakes[i]();
            Assert.Equal(i, Player_Controller.cakeid);
            Assert.Equal(i % 2 == 0 ? "stage1" : "stageselect", Fade_Controller.next_scene_id);
            Assert.Equal(2, Fade_Controller.fade_flag);
            Assert.True(click.isPlaying);
            Fade_Controller.next_scene_id = null;
        }
        // The last cake press left fade_flag at 2, so this Back is ignored until the flag is set
        // to 1.
        choice.Button_Back();
        Assert.Null(Fade_Controller.next_scene_id);
        Fade_Controller.fade_flag = 1;
        choice.Button_Back();
        Assert.Equal("titlescreen", Fade_Controller.next_scene_id);
    }

    [Fact]
    public void J6_StageSelectUnlocksSavedStagesAndGoesToTheChosenOne()
    {
        // The stage select scene with every button locked and the given stage saved.
        Button[] Scene(byte saved, out StageSelect_Controller select)
        {
            EngineHost.Reset();
            Button[] locked = Enumerable.Range(1, 60).Select(i => Add<Button>("Button_Stage" + i)).ToArray();
            foreach (Button b in locked) b.interactable = false;
            SaveData_Controller.save_nowstage = saved;
            select = Add<StageSelect_Controller>("SceneController");
            Add<AudioSource>("Button_SoundObject");
            EngineHost.Frame();
            return locked;
        }
        // A saved stage past the last one (61) unlocks all 60 buttons without going out of range.
        Assert.All(Scene(61, out _), b => Assert.True(b.interactable));

        Button[] buttons = Scene(12, out StageSelect_Controller select);
        // Saved stage 12 unlocks exactly the first 12: index 11 (Button_Stage12) is on and index
        // 12 is off.
        Assert.Equal(12, buttons.Count(b => b.interactable));
        Assert.True(buttons[11].interactable);
        Assert.False(buttons[12].interactable);

        select.Button_Stage(12);
        Assert.Equal("stage12", Fade_Controller.next_scene_id);
        // The stage press started the fade, so Back cannot redirect it.
        select.Button_Back();
        Assert.Equal("stage12", Fade_Controller.next_scene_id);
        Fade_Controller.fade_flag = 1;
        select.Button_RemakeStage(3);
        Assert.Equal("remakestage3", Fade_Controller.next_scene_id);
        Fade_Controller.fade_flag = 1;
        select.Button_Back();
        Assert.Equal("cakechoice", Fade_Controller.next_scene_id);
    }

    [Fact]
    public void J7_OptionsShowAndSaveTheTogglesAndTheCameraTurnsEffectsOn()
    {
        // The toggles mirror the saved settings in Start, so bloom saved as 0 shows as off.
        SaveData_Controller.save_bloom = 0;
        Toggle ao = Add<Toggle>("Toggle_AmbientOcclusion");
        Toggle bloom = Add<Toggle>("Toggle_Bloom");
        Toggle aa = Add<Toggle>("Toggle_Antialiasing");
        Option_Controller option = Add<Option_Controller>("SceneController");
        Add<AudioSource>("Button_SoundObject");
        EngineHost.Frame();
        Assert.True(ao.isOn);
        Assert.False(bloom.isOn);
        Assert.True(aa.isOn);

        ao.isOn = false;
        bloom.isOn = true;
        option.Button_Back();
        // Back writes the save before leaving. Payload bytes 2 and 3 follow the changed AO and
        // bloom toggles, and the others are unchanged.
        Assert.Equal(new byte[] { 1, 3, 0, 1, 1, 0 }, File.ReadAllBytes("save.dat")[42..]);
        Assert.Equal("titlescreen", Fade_Controller.next_scene_id);

        foreach (byte on in new byte[] { 0, 1 })
        {
            EngineHost.Reset();
            // Each pass sets all three effect settings to the same value before Camera_Controller
            // starts.
            SaveData_Controller.save_ambientocclusion = SaveData_Controller.save_bloom = SaveData_Controller.save_antialiasing = on;
            GameObject camera = new GameObject("Main Camera");
            PostProcessLayer layer = camera.AddComponent<PostProcessLayer>();
            Bloom bloomSettings = new Bloom();
            AmbientOcclusion aoSettings = new AmbientOcclusion();
            camera.AddComponent<PostProcessVolume>().profile = new PostProcessProfile { settings = { bloomSettings, aoSettings } };
            camera.AddComponent<Camera_Controller>();
            EngineHost.Frame();
            Assert.Equal(on == 1, bloomSettings.active);
            Assert.Equal(on == 1, aoSettings.active);
            // Antialiasing value 1 selects FXAA on the layer, and 0 selects None.
            Assert.Equal(on == 1 ? PostProcessLayer.Antialiasing.FastApproximateAntialiasing : PostProcessLayer.Antialiasing.None, layer.antialiasingMode);
        }
    }

    [Fact]
    public void J8_AllStageClearSwingsTheCaptionThenFadesToTheTitle()
    {
        RectTransform caption = new GameObject("Text_Tummyfull").AddComponent<RectTransform>();
        Add<AllStageClear_Controller>("SceneController");
        float max = 0f;
        // 20 × 60 frames is 20 seconds at 60 fps, during which no scene is chosen.
        for (int i = 0; i < 20 * 60; i++)
        {
            EngineHost.Frame();
            // eulerAngles lie in [0, 360), so an angle such as 350 is mapped to −10 before the ±20
            // degree check.
            float z = caption.eulerAngles.z > 180f ? caption.eulerAngles.z - 360f : caption.eulerAngles.z;
            max = Math.Max(max, Math.Abs(z));
            Assert.True(Math.Abs(z) <= 20.001f);
        }
        Assert.True(max > 19.9f);
        Assert.Null(Fade_Controller.next_scene_id);
        // The frame after 20 seconds sends the game to the title and starts the fade-out.
        EngineHost.Frame();
        Assert.Equal("titlescreen", Fade_Controller.next_scene_id);
        Assert.Equal(2, Fade_Controller.fade_flag);
    }
}

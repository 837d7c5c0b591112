// The start: does the engine's part for the title screen, as Unity would, and no more. It builds the
// objects that the title scene's scripts look up, runs frames, presses Beginning as its button would
// and prints the scene that follows. save.dat is read and written in the current folder.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

SceneManager.LoadScene("titlescreen");
string[] texts = new[] { "Text_GameTitle", "Text_Beginning", "Text_Continuation", "Text_Option", "Text_Copyright", "Text_Information" };

new GameObject("FadePanel").AddComponent<Image>();
foreach (string name in texts)
    new GameObject(name).AddComponent<Text>();
new GameObject("ErrorSaveData").AddComponent<Text>().enabled = false;
foreach (string name in new[] { "Button_Beginning", "Button_Continuation", "Button_Option" })
    new GameObject(name).AddComponent<Button>();
new GameObject("Button_SoundObject").AddComponent<AudioSource>();
GameObject bgm = new GameObject("Bgm_Object");
bgm.AddComponent<AudioSource>();
bgm.AddComponent<BgmObject_Controller>();

GameObject scene = new GameObject("SceneController");
scene.AddComponent<SaveData_Controller>();
scene.AddComponent<Language_Controller>();
scene.AddComponent<Fade_Controller>();
TitleScene_Controller title = scene.AddComponent<TitleScene_Controller>();

do EngineHost.Frame(); while (Fade_Controller.fade_flag == 0);

foreach (string name in texts)
    System.Console.WriteLine(GameObject.Find(name).GetComponent<Text>().text);
if (GameObject.Find("ErrorSaveData").GetComponent<Text>().enabled)
    System.Console.WriteLine(GameObject.Find("ErrorSaveData").GetComponent<Text>().text);

title.Button_Beginning();
while (SceneManager.GetActiveScene().name == "titlescreen") EngineHost.Frame();
System.Console.WriteLine(SceneManager.GetActiveScene().name);

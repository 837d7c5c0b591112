/*
 * Unlocks stage buttons up to the saved stage number and turns button clicks into scene changes
 * through the shared fade state.
 */
using UnityEngine;
using UnityEngine.UI;

// ==================================================
// StageSelect_Controller
// ==================================================
public class StageSelect_Controller: MonoBehaviour {

	void Start () {
		int i;
		// Buttons 1 to save_nowstage become interactable, capped at 60. A saved stage of 0 unlocks
		// none, and 75 unlocks 1 to 60.
		for (i = 1; i < SaveData_Controller.save_nowstage + 1; i++) {
			if (i <= 60) {
				GameObject.Find ("Button_Stage" + i.ToString ()).GetComponent<Button> ().interactable = true;
			}
		}
	}

	public void Button_Back () {
		// A click counts only when fade_flag is 1; setting it to 2 passes the scene name to
		// Fade_Controller, and further clicks are then ignored.
		if (Fade_Controller.fade_flag == 1) {
			Fade_Controller.next_scene_id = "cakechoice";
			Fade_Controller.fade_flag = 2;
			GameObject.Find ("Button_SoundObject").GetComponent<AudioSource> ().Play ();
		}
	}

	public void Button_Stage (int id) {
		if (Fade_Controller.fade_flag == 1) {
			Fade_Controller.next_scene_id = "stage" + id.ToString();
			Fade_Controller.fade_flag = 2;
			GameObject.Find ("Button_SoundObject").GetComponent<AudioSource> ().Play ();
		}
	}

	public void Button_RemakeStage (int id) {
		if (Fade_Controller.fade_flag == 1) {
			Fade_Controller.next_scene_id = "remakestage" + id.ToString();
			Fade_Controller.fade_flag = 2;
			GameObject.Find ("Button_SoundObject").GetComponent<AudioSource> ().Play ();
		}
	}
}

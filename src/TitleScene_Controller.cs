/*
 * Handles the title screen buttons. Beginning and Continuation store a play mode in the static
 * _stageplaymode. When the fade is idle, each button disables the others, names the next scene and
 * starts the fade-out with a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleScene_Controller : MonoBehaviour
{
	public int stageplaymode;	// ステージを始めからにするか続きからにするかのフラグ
	public static int _stageplaymode;

	void Awake () {
		Application.targetFrameRate = 60;		// 更新頻度を60Hzに制限
	}

	public void Button_Beginning () {
		// Set before the fade check, so a click during a fade still changes the mode even though
		// no scene change starts.
		_stageplaymode = 0;							// はじめからプレイ
		if (Fade_Controller.fade_flag == 1) {
			// Disabling the other buttons' components blocks a second choice while the fade runs.
			GameObject.Find ("Button_Continuation").GetComponent<Button> ().enabled = false;	// ボタン無効化
			GameObject.Find ("Button_Option").GetComponent<Button> ().enabled = false;			// ボタン無効化
			Fade_Controller.next_scene_id = "cakechoice";	// 次のステージのシーン名を設定
			Fade_Controller.fade_flag = 2;					// フェイド表示フラグをフェイドアウトへ
			GameObject.Find ("Button_SoundObject").GetComponent<AudioSource> ().Play ();	// SE再生
		}
	}

	public void Button_Continuation () {
		_stageplaymode = 1;							// 引き続きプレイ
		if (Fade_Controller.fade_flag == 1) {
			GameObject.Find ("Button_Beginning").GetComponent<Button> ().enabled = false;	// ボタン無効化
			GameObject.Find ("Button_Option").GetComponent<Button> ().enabled = false;		// ボタン無効化
			Fade_Controller.next_scene_id = "cakechoice";	// 次のステージのシーン名を設定
			Fade_Controller.fade_flag = 2;					// フェイド表示フラグをフェイドアウトへ
			GameObject.Find ("Button_SoundObject").GetComponent<AudioSource> ().Play ();	// SE再生
		}
	}

	public void Button_Option () {
		if (Fade_Controller.fade_flag == 1) {
			GameObject.Find ("Button_Beginning").GetComponent<Button> ().enabled = false;		// ボタン無効化
			GameObject.Find ("Button_Continuation").GetComponent<Button> ().enabled = false;	// ボタン無効化
			Fade_Controller.next_scene_id = "option";		// 次のステージのシーン名を設定
			Fade_Controller.fade_flag = 2;					// フェイド表示フラグをフェイドアウトへ
			GameObject.Find ("Button_SoundObject").GetComponent<AudioSource> ().Play ();	// SE再生
		}
	}
}

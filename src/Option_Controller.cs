/*
 * Copies the saved ambient occlusion, bloom and antialiasing settings, stored as 1 or 0 in
 * SaveData_Controller, onto the option screen's toggles. On Back it writes the toggles back, saves
 * them and requests the title screen through Fade_Controller.
 */
using UnityEngine;

public class Option_Controller : MonoBehaviour
{
	void Start ()
	{
		// Only a value of 1 turns a toggle on; any other value leaves the toggle as the scene set
		// it.
		if (SaveData_Controller.save_ambientocclusion == 1)
		{
			GameObject.Find ("Toggle_AmbientOcclusion").GetComponent<UnityEngine.UI.Toggle> ().isOn = true;
		}
		
		if (SaveData_Controller.save_bloom == 1)
		{
			GameObject.Find ("Toggle_Bloom").GetComponent<UnityEngine.UI.Toggle> ().isOn = true;
		}
		
		if (SaveData_Controller.save_antialiasing == 1)
		{
			GameObject.Find ("Toggle_Antialiasing").GetComponent<UnityEngine.UI.Toggle> ().isOn = true;
		}
	}
	
	public void Button_Back ()
	{
		// Runs only when fade_flag is 1; setting it to 2 below means repeat presses are ignored
		// while it stays 2.
		if (Fade_Controller.fade_flag == 1)
		{
			if (GameObject.Find ("Toggle_AmbientOcclusion").GetComponent<UnityEngine.UI.Toggle> ().isOn == true)
			{
				SaveData_Controller.save_ambientocclusion = 1;
			}
			else
			{
				SaveData_Controller.save_ambientocclusion = 0;
			}
			
			if (GameObject.Find ("Toggle_Bloom").GetComponent<UnityEngine.UI.Toggle> ().isOn == true)
			{
				SaveData_Controller.save_bloom = 1;
			}
			else
			{
				SaveData_Controller.save_bloom = 0;
			}
			
			if (GameObject.Find ("Toggle_Antialiasing").GetComponent<UnityEngine.UI.Toggle> ().isOn == true)
			{
				SaveData_Controller.save_antialiasing = 1;
			}
			else
			{
				SaveData_Controller.save_antialiasing = 0;
			}
			
			// Saving comes after all three values are copied, so the written data holds the
			// current toggles.
			SaveData_Controller.WriteSaveData ();
			
			Fade_Controller.next_scene_id = "titlescreen";
			Fade_Controller.fade_flag = 2;
			
			GameObject.Find ("Button_SoundObject").GetComponent<AudioSource> ().Play ();
		}
	}
}

/*
 * Handles the cake-choice buttons. Each button acts only when Fade_Controller.fade_flag is 1. It
 * sets the next scene and switches the flag to 2 so Fade_Controller can perform the transition.
 */
using UnityEngine;
using UnityEngine.UI;

public class CakeChoice_Controller : MonoBehaviour {
    public void Button_Back()
    {
        // Changing fade_flag to 2 makes this guard reject further presses during the fade.
        if (Fade_Controller.fade_flag == 1)
        {
            Fade_Controller.next_scene_id = "titlescreen";
            Fade_Controller.fade_flag = 2;
            GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();

        }
    }

    public void Button_Cake1()
    {
        if (Fade_Controller.fade_flag == 1)
        {
            // Cake ids 0, 1 and 2 match the three buttons.
            Player_Controller.cakeid = 0;
            // Play mode 0 goes straight to stage1; any other mode goes to stage select.
            if (TitleScene_Controller._stageplaymode == 0)
            {
                Fade_Controller.next_scene_id = "stage1";
            }
            else
            {
                Fade_Controller.next_scene_id = "stageselect";
            }
            Fade_Controller.fade_flag = 2;
            GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
        }
    }
    public void Button_Cake2()
    {
        if (Fade_Controller.fade_flag == 1)
        {
            Player_Controller.cakeid = 1;
            if (TitleScene_Controller._stageplaymode == 0)
            {
                Fade_Controller.next_scene_id = "stage1";
            }
            else
            {
                Fade_Controller.next_scene_id = "stageselect";
            }
            Fade_Controller.fade_flag = 2;
            GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
        }
    }

    public void Button_Cake3()
    {
        if (Fade_Controller.fade_flag == 1)
        {
            Player_Controller.cakeid = 2;
            if (TitleScene_Controller._stageplaymode == 0)
            {
                Fade_Controller.next_scene_id = "stage1";
            }
            else
            {
                Fade_Controller.next_scene_id = "stageselect";
            }
            Fade_Controller.fade_flag = 2;
            GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
        }
    }
}

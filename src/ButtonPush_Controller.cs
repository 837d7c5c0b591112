/*
 * Plays the shared button sound whenever this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonPush_Controller : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData pointerEventData)
    {
        GameObject.Find("Button_SoundObject").GetComponent<AudioSource>().Play();
    }
}

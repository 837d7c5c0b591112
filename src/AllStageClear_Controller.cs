using UnityEngine;

/// <summary>
/// Rocks the caption in a sine wave and hands off to the title scene after 20 seconds.
/// </summary>
public class AllStageClear_Controller : MonoBehaviour
{
	float time;
	GameObject obj_tummy_full;

	// Start is called before the first frame update
	void Start()
	{
		time = 0f;
		obj_tummy_full = GameObject.Find("Text_Tummyfull");
	}

	// Update is called once per frame
	void Update()
	{
		time += Time.deltaTime;

		// Swings between -20 and +20 degrees; one full cycle takes pi seconds.
		obj_tummy_full.GetComponent<RectTransform>().eulerAngles = new Vector3(0f, 0f, Mathf.Sin(time * 2f) * 20f);

		// Stays true on every frame after 20 seconds, so the fade request is set again each frame.
		if (time > 20f)
		{
			Fade_Controller.next_scene_id = "titlescreen";
			Fade_Controller.fade_flag = 2;
		}
	}
}

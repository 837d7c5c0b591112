/*
 * Scrolls the texture on four belt renderers by one shared offset each frame. The offset moves
 * down the texture's vertical axis at a rate tied to time, not frame count, and is wrapped to stay
 * within -1 to 1.
 */
using UnityEngine;

public class Beltconveyor_Controller : MonoBehaviour
{
	public GameObject obj_belt_n;
	public GameObject obj_belt_s;
	public GameObject obj_belt_w;
	public GameObject obj_belt_e;

	Vector2 texoffset;

	// Start is called before the first frame update
	void Start()
	{
		texoffset = new Vector2(0f, 0f);
	}

	// Update is called once per frame
	void Update()
	{
		obj_belt_n.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", texoffset);
		obj_belt_s.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", texoffset);
		obj_belt_w.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", texoffset);
		obj_belt_e.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", texoffset);

		// Multiplying by 60 gives a step of 0.1 per frame at 60 fps, which is 6 texture units per
		// second at any frame rate.
		texoffset -= new Vector2(0f, 0.1f * Time.deltaTime * 60f);

		if (texoffset.x < -1) { texoffset.x += 2f; }
		// Adding 2, a whole number of repeats, brings the value back into range without a visible
		// jump on a repeating texture: -1.05 becomes 0.95.
		if (texoffset.y < -1) { texoffset.y += 2f; }
		if (texoffset.x > 1) { texoffset.x -= 2f; }
		if (texoffset.y > 1) { texoffset.y -= 2f; }
	}
}

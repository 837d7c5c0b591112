/*
 * Moves a magma surface by a mode kept in the static _mode: 0 bobs in a sine wave around the start
 * height, 1 rises to maxheight and 2 sinks to minheight. The texture also scrolls, and all of this
 * runs only while the stage has started and no miss, clear or pause flag is set.
 */
using UnityEngine;

public class Magma_Controller : MonoBehaviour {
	private Vector3 def_position;
	public float updownspeed;
	public float upspeed;
	public float downspeed;
	public float updownwidth;
	public float minheight;
	public float maxheight;
	public int mode;
	public static int _mode;
	private float updowntime;
	private Vector2 texoffset;

	void Start () {
		def_position = gameObject.transform.position;
		texoffset = new Vector2 (0, 0);
		// Shared by all instances, so with several magma objects the last Start to run decides the
		// mode.
		_mode = mode;
	}

	void Update () {
		if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 &&Player_Controller.stageclearflag == 0 && Player_Controller.pauseflag == 0) {
			if (_mode == 0) {
				Vector3 pos = gameObject.transform.position;
				pos.y = def_position.y + Mathf.Sin(updowntime) * updownwidth;
				// Scaling by deltaTime*60 makes each speed a per-frame amount at 60 fps: at 60 fps
				// the factor is 1.
				updowntime += updownspeed * Time.deltaTime * 60;
				gameObject.transform.position = pos;
			}
			else if (_mode == 1) {
				Vector3 pos = gameObject.transform.position;
				pos.y += upspeed * Time.deltaTime * 60;
				if (pos.y > maxheight) {
					pos.y = maxheight;
				}
				gameObject.transform.position = pos;
			}
			else if (_mode == 2) {
				Vector3 pos = gameObject.transform.position;
				pos.y -= downspeed * Time.deltaTime * 60;
				if (pos.y < minheight) {
					pos.y = minheight;
				}
				gameObject.transform.position = pos;
			}
			
			// Scrolls diagonally by 0.005 per 60-fps frame and wraps each axis back into the range
			// -1 to 1.
			texoffset += new Vector2 (0.005f * Time.deltaTime * 60, 0.005f * Time.deltaTime * 60);
			if (texoffset.x < -1) {
				texoffset.x += 2;
			}
			if (texoffset.y < -1) {
				texoffset.y += 2;
			}
			if (texoffset.x > 1) {
				texoffset.x -= 2;
			}
			if (texoffset.y > 1) {
				texoffset.y -= 2;
			}
			GetComponent<Renderer> ().material.SetTextureOffset ("_MainTex", texoffset);
		}
	}
}

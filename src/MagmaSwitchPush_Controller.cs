/*
 * When the Player touches it while magma is rising (mode 1), it sets the magma sinking (mode 2),
 * plays a sound and hides itself.
 */
using UnityEngine;

public class MagmaSwitchPush_Controller : MonoBehaviour {
	public AudioClip se_switch;

	void OnCollisionEnter (Collision collision) {
		if (collision.gameObject.tag == "Player") {
			if (Magma_Controller._mode == 1) {
				Magma_Controller._mode = 2;
				GetComponent<AudioSource> ().PlayOneShot (se_switch, 2.0f);
				GetComponent<MeshRenderer>().enabled = false;
				GetComponent<MeshCollider>().enabled = false;
			}
		}
	}
}

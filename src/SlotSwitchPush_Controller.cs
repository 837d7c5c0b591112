/*
 * When the player hits this switch, it plays the switch sound, stops the slot reel at obj_switchid
 * and hides and disables the switch object that SlotSwitch_Controller stored at that index.
 */
using UnityEngine;

public class SlotSwitchPush_Controller: MonoBehaviour {

	public int obj_switchid;                // 対応するスロットスイッチの番号
	public AudioClip se_switch;             // スロットスイッチのSE

	void OnCollisionEnter(UnityEngine.Collision collision){
		if (collision.gameObject.CompareTag ("Player")) {									// プレイヤーとの当たり判定
			gameObject.GetComponent<AudioSource> ().PlayOneShot (se_switch, 2f);			// スイッチのSE再生
			SlotSwitch_Controller.slot_panel_flag [obj_switchid] = false;					// フラグをfalseへ
			SlotSwitch_Controller.obj_switch [obj_switchid].GetComponent<MeshRenderer> ().enabled = false; // MeshRendererを消す
			SlotSwitch_Controller.obj_switch [obj_switchid].GetComponent<MeshCollider> ().enabled = false;	// MeshColliderを消す
		}
	}
}

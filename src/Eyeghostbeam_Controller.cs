/*
 * A beam entering a trigger with that exact name makes its ghost retract it.
 */
using UnityEngine;

public class Eyeghostbeam_Controller : MonoBehaviour {
	public Eyeghost_Controller eyeghost;	//ゴースト格納用

	void OnTriggerEnter(Collider other)
	{
		//ビーム消去用レイにあたったら、ゴーストのクラス側の処理を実行させる
		if (other.name == "Invisible hit judgment")
		{
			eyeghost.beam_flag = 3;
		}
	}
}

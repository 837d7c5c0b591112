/*
 * Swaps two objects on a timer, showing one while the other's renderer and collider are off.
 * Before each swap it warns by flashing the outgoing object's emission and playing a sound from
 * the object named FlashSound. The timer counts only while Player_Controller reports started, no
 * miss, no clear and no pause, and it stops during a flash. flag says which object is active and
 * flashflag which one is flashing.
 */
using UnityEngine;

//オブジェクトの形のキューブ、球体などをフラッシングさせる
public class FlashingObject_Controller : MonoBehaviour
{
	float objecttime;				//時間計測用
	float objectflashtime;			//フラッシュのレインがタイミングの調整用
	int objectflashtimecount;//フラッシュのレインタイミングが3回行われたらオブジェクト基の変更を行う

	/// <summary>
	/// Measured in sixtieths of a second because Update scales deltaTime by 60: interval 300 gives
	/// a swap about every 5 seconds.
	/// </summary>
	public float interval;			//物体が光るまでの周期
	int flag;						//フラッシングオブジェクトのアクティブ時間再確認
	int flashflag;					//フラッシュの操作管理

	public Material mat1;			//消える前のマテリアル
	public Material mat2;			//消えたあと現れるオブジェクトのマテリアル
	public GameObject obj1;			//消える前のオブジェクトを格納
	public GameObject obj2;			//消えたあと現れるオブジェクトを格納

	GameObject obj_sound;			//赤くなったときの音

	//制作時の雑な設定
	// Use this for initialization
	void Start()
	{
		flag = 1;					//1の場合オブジェクト1が現れアクティブ、0の場合オブジェクト2が現れアクティブ
		flashflag = 0;				//0…フラッシュなし,1…オブジェクト1が発光,2…オブジェクト2が発光
		objecttime = 0.0f;
		objectflashtime = 0.0f;
		objectflashtimecount = 0;	//0…オブジェクトのアクティブの切り替えをしていない状態,1以上…切り替えをしている状態

		//オブジェクトを現れるようにする
		obj1.GetComponent<MeshRenderer>().enabled = true;
		obj1.GetComponent<MeshCollider>().enabled = true;

		//オブジェクトを消えるようにする
		obj2.GetComponent<MeshRenderer>().enabled = false;
		obj2.GetComponent<MeshCollider>().enabled = false;

		//このゲームオブジェクトが警戒音のフラグを受け取る
		obj_sound = GameObject.Find("FlashSound");
	}

	// Update is called once per frame
	void Update()
	{
		//プレイ時
		if (Player_Controller.stagestartflag == 1 && Player_Controller.missflag == 0 && Player_Controller.stageclearflag == 0 && Player_Controller.pauseflag == 0)
		{
			//フラッシュ開始フラグが0の場合
			if (flashflag == 0)
			{
				//時間カウント開始
				objecttime += Time.deltaTime * 60.0f;

				//周期を過ぎたらオブジェクトの種類を変更する
				if (objecttime > interval)
				{
					// flag turning 0 means obj1 is about to vanish (flash 1); turning 1 means obj2
					// is (flash 2).
					flag = flag ^ 1;		//1と0の交互切り替え
					if (flag == 0)			//消えるオブジェクトから消える
					{
						flashflag = 1;		//フラッシュ開始
						// PlayDelayed(0) starts the warning sound at once.
						obj_sound.GetComponent<AudioSource>().PlayDelayed(0);
					}
					else					//消えていたオブジェクトから現れる
					{
						flashflag = 2;		//フラッシュ開始
						obj_sound.GetComponent<AudioSource>().PlayDelayed(0);
					}
					objecttime = 0;

				}
			}
			else
			{
				//消えるオブジェクトが発光→オブジェクト切り替えの処理
				if (flashflag == 1)
				{
					objectflashtime += Time.deltaTime;	//0.5秒刻みで処理する

					//0.5秒経ったら音を鳴らす
					if (objectflashtime > 0.5f)
					{
						objectflashtime = 0;				//カウントを0へ戻す
						// A tick comes every 0.5 seconds: ticks 1 and 2 play the sound, and tick 3
						// is silent and performs the swap about 1.5 seconds after the flash began.
						objectflashtimecount++;				//光途中の音の重なり防止用

						//光の点灯3回目で音は鳴らさない
						if (objectflashtimecount <= 2)
						{
							obj_sound.GetComponent<AudioSource>().PlayDelayed(0);
						}
					}

					//光の点灯はじまりの時間3回目の処理
					if (objectflashtimecount == 3)
					{
						//消えるオブジェクトの当たり判定解除
						obj1.GetComponent<MeshRenderer>().enabled = false;
						obj1.GetComponent<MeshCollider>().enabled = false;

						//現れるオブジェクトの当たり判定
						obj2.GetComponent<MeshRenderer>().enabled = true;
						obj2.GetComponent<MeshCollider>().enabled = true;

						//フラッシング終了
						flashflag = 0;
						// objecttime was zeroed when the flash began and did not run during it, so
						// the next interval starts from the swap; the colour line below then
						// writes 0.75 to obj1, which is already hidden.
						objectflashtime = 0;
						objectflashtimecount = 0;
					}

					//発光色のRGBの値の更新
					//0.5fでちょうど1.25fになる
					float add_color = (objectflashtime + 0.75f);

					//今回は変化するのは元のオブジェクトのフラッシング部分だけなので、obj1
					obj1.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", new Color(add_color, add_color, add_color));
				}
				//現れるオブジェクトが発行 → 新しいオブジェクトが出現の処理
				else if (flashflag == 2)
				{
					objectflashtime += Time.deltaTime;

					//0.5秒経ったら音を鳴らす
					if (objectflashtime > 0.5f)
					{
						objectflashtime = 0;				//カウントを0へ戻す
						objectflashtimecount++;				//光途中の音の重なり防止用

						//光の点灯3回目で音は鳴らさない
						if (objectflashtimecount <= 2)
						{
							obj_sound.GetComponent<AudioSource>().PlayDelayed(0);
						}
					}

					//光の点灯はじまりの時間3回目の処理
					if (objectflashtimecount == 3)
					{
						//消えていたオブジェクトの当たり判定を戻す
						obj1.GetComponent<MeshRenderer>().enabled = true;
						obj1.GetComponent<MeshCollider>().enabled = true;

						//現れていたオブジェクトの当たり判定解除
						obj2.GetComponent<MeshRenderer>().enabled = false;
						// The reverse swap: obj1 returns and obj2 goes.
						obj2.GetComponent<MeshCollider>().enabled = false;

						//フラッシング終了
						flashflag = 0;
						objectflashtime = 0;
						objectflashtimecount = 0;
					}

					//発光色のRGBの値の更新
					//0.5fでちょうど1.25fになる
					float add_color = (objectflashtime + 0.75f);

					//今回は変化するのは現れているオブジェクトのフラッシング部分だけなので、obj2
					obj2.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", new Color(add_color, add_color, add_color));
				}
			}
		}
	}
}

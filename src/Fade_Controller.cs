/*
 * Fades a full-screen black panel named FadePanel in on scene start, and fades it out before
 * loading next_scene_id once other code sets fade_flag to 2. Alpha moves 2 per second, so each
 * fade takes about half a second.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Fade_Controller : MonoBehaviour
{
	GameObject fade_obj;			//パネル用
	float fade;						//透明度保存
	/// <summary>
	/// Static, so it is shared by every instance and is reset to 0 by each Start.
	/// </summary>
	public static int fade_flag;	//0…フェードイン実行中,1…フェードイン完了状態,2…フェードアウト実行中,3…フェードアウト完了状態

	public static string next_scene_id;	//次のシーン情報格納
	bool bgmflag;

    // Use this for initialization
    void Start()
    {
		fade_obj = GameObject.Find("FadePanel");
		fade_obj.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f,1.0f);//パネル真っ黒
		fade = 1.0f;
		fade_flag = 0;							//フェードイン開始
		bgmflag = false;

		SetBackGroundMusic();					//バックグラウンドミュージックを実行する関数
    }

    // Update is called once per frame
    void Update()
    {
		//フェードイン実行中
		if (fade_flag == 0)
		{
			FadeIn();
		}
		else if (fade_flag == 2)
		{
			FadeOut();
		}
    }

	void FadeIn()
	{
		//ゆっくりフェードイン
		fade -= Time.deltaTime * 2.0f;
		fade_obj.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, fade);
		if (fade < 0)
		{
			fade = 0;
			fade_flag = 1;								//フェードイン完了状態
		}
	}

	void FadeOut()
	{
		//フェードアウト
		fade += Time.deltaTime * 2.0f;
		fade_obj.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, fade);
		if (fade > 1)
		{
			fade = 1;
			fade_flag = 3;								//フェードアウト完了状態
			// fade_flag 3 stops Update calling FadeOut, so the scene load is requested once.
			SceneManager.LoadScene(next_scene_id);		//指定シーンへ移動
		}
	}

	/// <summary>
	/// With both music objects present and silent, the first block starts Bgm_Object and stops
	/// Bgm_Object2; the second block then finds Bgm_Object2 silent, starts it and stops Bgm_Object,
	/// so Bgm_Object2 ends up playing.
	/// </summary>
	void SetBackGroundMusic()
	{
		//Bgm再生していない方を最初に再生
		//再生したらtrue
		if (bgmflag == false)
		{
			if (GameObject.Find("Bgm_Object") != null)
			{
				if (GameObject.Find("Bgm_Object").GetComponent<AudioSource>().isPlaying == false)
				{
					GameObject.Find("Bgm_Object").GetComponent<AudioSource>().Play();

					//二つのオブジェクトがあったときに方方を再生させて方方を止める
					if (GameObject.Find("Bgm_Object2") != null)
					{
						GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().Stop();
					}
				}
			}

			if (GameObject.Find("Bgm_Object2") != null)
			{
				if (GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().isPlaying == false)
				{
					GameObject.Find("Bgm_Object2").GetComponent<AudioSource>().Play();

					//二つのオブジェクトがあったときに方方を再生させて方方を止める
					if (GameObject.Find("Bgm_Object") != null)
					{
						GameObject.Find("Bgm_Object").GetComponent<AudioSource>().Stop();
					}
				}
			}

			bgmflag = true;
		}
	}
}

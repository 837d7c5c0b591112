/*
 * Keeps six one-byte progress and setting values in static fields and stores them in a fixed-size
 * binary file protected by an HMAC-SHA256 tag. On Awake it writes a default file if none exists,
 * then loads it. Loading checks the signature, then the version, then the tag, and reports the
 * first failure through the error display. WriteSaveData rebuilds the same layout from the current
 * static values.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.UI;

// ==================================================
// SaveData_Controller
// (Save Data management)
// ==================================================

public class SaveData_Controller: MonoBehaviour {
	
	/// <summary>
	/// Written into every save; LoadSaveData rejects files whose version is above this or below
	/// 0x100.
	/// </summary>
	private const short soft_ver = 275;
	private const string save_filename = "save.dat";
	private const string cryptokey = "SAVE_HMAC_KEY_PLACEHOLDER";
	
	public static byte save_nowstage;          // 現在のステージナンバー
	public static byte save_nowlife;           // 現在の残機数
	public static byte save_ambientocclusion;  // AmbientOcclusion
	public static byte save_bloom;             // Bloom
	public static byte save_antialiasing;      // Anti Aliasing
	public static byte save_language;          // 言語設定 日:0 English:1

	void Awake () {
		CreateSaveData ();
	}

	// Save Data 作成
	void CreateSaveData () {
		if (File.Exists (save_filename) == false) {
			BinaryWriter writer = new BinaryWriter (File.OpenWrite (save_filename));
			// Defaults in field order: stage 1, 3 lives, 1 for each of the three effect settings,
			// language 0.
			byte[] b = new byte[6] {1, 3, 1, 1, 1, 0};
			// The file holds 8 signature bytes, a 2-byte version, the 32-byte tag and the 6 data
			// bytes, 48 bytes in all; the tag covers only the data bytes.
			writer.Write ("CPGDSAVE".ToCharArray ());
			writer.Write (soft_ver);
			HMACSHA256 hashalgorithm = new HMACSHA256 (Encoding.ASCII.GetBytes (cryptokey));
			byte[] hash = hashalgorithm.ComputeHash (b);
			writer.Write (hash);
			writer.Write (b);
			hashalgorithm.Clear ();
			writer.Close ();
			LoadSaveData ();			// 読み込み
		} else {
			LoadSaveData ();			// 読み込み
		}
	}

	// Save Data 読み込み
	public static void LoadSaveData () {

		int i;
		// Read whole and padded with zeros to the 48 bytes of a save, so a short file goes through
		// the checks below instead of failing a read past its end.
		byte[] data = File.ReadAllBytes (save_filename);
		System.Array.Resize (ref data, System.Math.Max (data.Length, 48));
		BinaryReader reader = new BinaryReader (new MemoryStream (data));
		byte[] header = reader.ReadBytes (8);

		if (Encoding.ASCII.GetString (header, 0, 8) == "CPGDSAVE") {			// Check signature
			short ver = reader.ReadInt16 ();
			// 0x100 is 256, so versions 256 to 275 load, while 255 or 276 fail with code 1.
			if (ver < 0x100 || ver > soft_ver) {		// Check version
				reader.Close ();
				ErrorSaveData (1);
				return;
			}

			// The tag comes before the data in the file but can only be checked once the six bytes
			// are read, so it is held until then.
			byte[] hash1 = reader.ReadBytes (32);

			save_nowstage = reader.ReadByte ();
			save_nowlife = reader.ReadByte ();
			save_ambientocclusion = reader.ReadByte ();
			save_bloom = reader.ReadByte ();
			save_antialiasing = reader.ReadByte ();
			save_language = reader.ReadByte ();

			byte[] b = new byte[6] {save_nowstage, save_nowlife, save_ambientocclusion, save_bloom, save_antialiasing, save_language};
			HMACSHA256 hashalgorithm = new HMACSHA256 (Encoding.ASCII.GetBytes (cryptokey));
			byte[] hash2 = hashalgorithm.ComputeHash (b);

			// Bytes are compared one by one; the first difference reports code 2 once and ends the
			// loop.
			for (i = 0; i < 32; i++) {
				if (hash1[i] != hash2[i]) {
					ErrorSaveData (2);
					break;
				}
			}
			reader.Close ();
		} else {
			reader.Close ();
			ErrorSaveData (0);
		}
	}

	// Save Data 書き出し
	public static void WriteSaveData () {
		// Rebuilds the 48-byte layout from the static fields, so any change to them must be
		// followed by this call to persist it.
		BinaryWriter writer = new BinaryWriter (File.OpenWrite (save_filename));
		writer.Write ("CPGDSAVE".ToCharArray ());
		writer.Write (soft_ver);
		byte[] b = new byte[6] {save_nowstage, save_nowlife, save_ambientocclusion, save_bloom, save_antialiasing, save_language};
		HMACSHA256 hashalgorithm = new HMACSHA256 (Encoding.ASCII.GetBytes (cryptokey));
		byte[] hash = hashalgorithm.ComputeHash (b);
		writer.Write (hash);
		writer.Write (b);
		writer.Close ();
	}

	// Save Data 読み込みのエラー表示
	public static void ErrorSaveData (int code) {
		GameObject obj;

		obj = GameObject.Find ("ErrorSaveData");
		obj.GetComponent<UnityEngine.UI.Text> ().enabled = true;
		obj.GetComponent<UnityEngine.UI.Text> ().text += "Code:" + code.ToString ();
		GameObject.Find ("Button_Beginning").GetComponent<UnityEngine.UI.Button> ().interactable = false;
		GameObject.Find ("Button_Continuation").GetComponent<UnityEngine.UI.Button> ().interactable = false;
		GameObject.Find ("Button_Option").GetComponent<UnityEngine.UI.Button> ().interactable = false;
	}
}

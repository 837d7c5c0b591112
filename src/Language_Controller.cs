/*
 * Holds every piece of on-screen text as static strings that SetLang fills for language id 0 or 1,
 * then copies the needed ones into uGUI Text components. Start runs SetLang with the saved
 * language. It then checks the active scene's name and writes the matching strings into objects
 * found by name. DropdownValueChanged takes a Dropdown, saves its value as the new id and relabels
 * the option screen at once. Because the fields are static, they outlive scene loads and keep the
 * last language set; before SetLang first runs, the single strings are empty and the array slots
 * are null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Language_Controller : MonoBehaviour
{
	/// <summary>
	/// Every msd_ field starts empty and gets its text only from SetLang; Start and
	/// DropdownValueChanged only read them.
	/// </summary>
	public static string msd_gametitle = "";

	/// <summary>
	/// Title-screen menu labels; msd_option is also the heading of the option scene.
	/// </summary>
	public static string msd_beginning = "";
	public static string msd_continuation = "";
	public static string msd_option = "";

	/// <summary>
	/// Labels beside the option scene's controls, written by Start and again by
	/// DropdownValueChanged.
	/// </summary>
	public static string msd_option_ambientocclusion = "";
	public static string msd_option_bloom = "";
	public static string msd_option_antialiasing = "";
	public static string msd_option_language = "";

	public static string msd_copyright = "";
	public static string msd_information = "";

	/// <summary>
	/// Headings, plus the back label shared by the stage-select, cake-choice and option scenes.
	/// </summary>
	public static string msd_stageselect = "";
	public static string msd_cakechoice = "";
	public static string msd_back = "";

	public static string msd_stage = "";
	public static string msd_cake = "";
	public static string msd_time = "";
	public static string msd_key = "";
	/// <summary>
	/// Set to empty in both languages, so appending them adds no text.
	/// </summary>
	public static string msd_key2 = "";
	public static string msd_key3 = "";

	public static string msd_miss = "";
	public static string msd_timeout = "";
	public static string msd_stageclear = "";

	public static string msd_timelimitfew = "";

	/// <summary>
	/// Two-line prompts: the embedded \n splits the key hints onto separate lines of a Text.
	/// </summary>
	public static string msd_retry = "";
	public static string msd_nextstage = "";
	public static string msd_stageselectback = "";

	public static string msd_nextallstageclear = "";
	public static string msd_pause = "";
	public static string msd_pause_control = "";

	/// <summary>
	/// Boss names, one per boss scene: Start puts each into Text_BossName for stage10 through
	/// stage60, in steps of ten.
	/// </summary>
	public static string msd_hugecoppa = "";
	public static string msd_hugecoppaex = "";
	public static string msd_hugeeyeghost = "";
	public static string msd_hugeeyeghostex = "";
	public static string msd_hugethorn = "";
	public static string msd_hugethornex = "";

	/// <summary>
	/// Shown only by the allstageclear branch of Start.
	/// </summary>
	public static string msd_allstageclear = "";
	public static string msd_tummyfull = "";

	/// <summary>
	/// Stage titles indexed by stage number minus one, so msd_stagetitle[9] holds stage 10's title.
	/// Each entry is a number line and a subtitle line split by \n. The 60 slots are allocated once
	/// and stay null until SetLang runs with id 0 or 1.
	/// </summary>
	public static string[] msd_stagetitle = new string[60];
	/// <summary>
	/// Ten remake-stage titles whose slot order does not match stage numbers: slot 2 names remade
	/// stage 5. Look them up by slot, not by stage number.
	/// </summary>
	public static string[] msd_remakestagetitle = new string[10];


	/// <summary>
	/// Refreshes the strings from the saved language first, because every assignment below reads
	/// them.
	/// </summary>
	void Start ()
	{
		// The scene name decides which labels to fill. Each branch below is a separate if, but the
		// names differ, so at most one matches; any other scene gets only the SetLang call.
		Scene scene1 = SceneManager.GetActiveScene ();

		SetLang(SaveData_Controller.save_language);

		// GameObject.Find returns null when no active object has that name. Each branch therefore
		// needs all its named objects to exist, be active and carry a Text component; otherwise
		// the chained call throws and the rest of Start is skipped.
		if (scene1.name == "titlescreen") {
			GameObject.Find ("Text_GameTitle").GetComponent<Text> ().text = msd_gametitle;
			GameObject.Find ("Text_Beginning").GetComponent<Text> ().text = msd_beginning;
			GameObject.Find ("Text_Continuation").GetComponent<Text> ().text = msd_continuation;
			GameObject.Find ("Text_Option").GetComponent<Text> ().text = msd_option;
			GameObject.Find ("Text_Copyright").GetComponent<Text> ().text = msd_copyright;
			GameObject.Find ("Text_Information").GetComponent<Text> ().text = msd_information;
		}
		if (scene1.name == "stageselect") {
			GameObject.Find ("Text_GameTitle").GetComponent<Text> ().text = msd_gametitle;
			GameObject.Find ("Text_Back").GetComponent<Text> ().text = msd_back;
			GameObject.Find ("Text_StageSelect").GetComponent<Text> ().text = msd_stageselect;
		}
		if (scene1.name == "cakechoice") {
			GameObject.Find ("Text_GameTitle").GetComponent<Text> ().text = msd_gametitle;
			GameObject.Find ("Text_CakeChoice").GetComponent<Text> ().text = msd_cakechoice;
			GameObject.Find ("Text_Back").GetComponent<Text> ().text = msd_back;
		}
		// Sets the same labels that DropdownValueChanged later rewrites, so both lists have to
		// stay in step.
		if (scene1.name == "option") {
			GameObject.Find ("Text_GameTitle").GetComponent<Text> ().text = msd_gametitle;
			GameObject.Find ("Text_Option").GetComponent<Text> ().text = msd_option;
			GameObject.Find ("Text_Back").GetComponent<Text> ().text = msd_back;
			GameObject.Find ("Label_AmbientOcclusion").GetComponent<Text> ().text = msd_option_ambientocclusion;
			GameObject.Find ("Label_Bloom").GetComponent<Text> ().text = msd_option_bloom;
			GameObject.Find ("Label_Antialiasing").GetComponent<Text> ().text = msd_option_antialiasing;
			GameObject.Find ("Label_Language").GetComponent<Text> ().text = msd_option_language;
			// Shows the saved id in the dropdown. Because DropdownValueChanged stores the
			// dropdown's index as the id, the dropdown's entries must follow SetLang's ids: entry
			// 0 for id 0, entry 1 for id 1.
			GameObject.Find ("Dropdown_Language").GetComponent<Dropdown> ().value = SaveData_Controller.save_language;
		}
		if (scene1.name == "allstageclear") {
			GameObject.Find ("Text_AllStageClear").GetComponent<Text> ().text = msd_allstageclear;
			GameObject.Find ("Text_Tummyfull").GetComponent<Text> ().text = msd_tummyfull;
		}
		// Boss scenes share one object name, Text_BossName; only the chosen string differs:
		// stage10 gets msd_hugecoppa, stage20 its EX version, and so on up to stage60.
		if (scene1.name == "stage10") {
			GameObject.Find ("Text_BossName").GetComponent<Text> ().text = msd_hugecoppa;
		}
		if (scene1.name == "stage20") {
			GameObject.Find ("Text_BossName").GetComponent<Text> ().text = msd_hugecoppaex;
		}
		if (scene1.name == "stage30") {
			GameObject.Find ("Text_BossName").GetComponent<Text> ().text = msd_hugeeyeghost;
		}
		if (scene1.name == "stage40") {
			GameObject.Find ("Text_BossName").GetComponent<Text> ().text = msd_hugeeyeghostex;
		}
		if (scene1.name == "stage50") {
			GameObject.Find ("Text_BossName").GetComponent<Text> ().text = msd_hugethorn;
		}
		if (scene1.name == "stage60") {
			GameObject.Find ("Text_BossName").GetComponent<Text> ().text = msd_hugethornex;
		}
	}

	/// <summary>
	/// Takes the Dropdown whose value changed, saves its index as the language id, rebuilds all
	/// strings and relabels the option screen without reloading the scene. Example: picking the
	/// second entry gives value 1, SetLang(1) runs, and Text_Back becomes "Back".
	/// </summary>
	public void DropdownValueChanged (Dropdown change)
	{
		// The index is stored as a byte. An index other than 0 or 1 matches no SetLang branch, so
		// the strings keep their previous language.
		SaveData_Controller.save_language = (byte)change.value;
		SetLang(SaveData_Controller.save_language);

		// Only the option scene's labels are rewritten, matching the option branch of Start; the
		// dropdown itself is left alone. As in Start, each named object must exist.
		GameObject.Find ("Text_GameTitle").GetComponent<Text> ().text = msd_gametitle;
		GameObject.Find ("Text_Option").GetComponent<Text> ().text = msd_option;
		GameObject.Find ("Text_Back").GetComponent<Text> ().text = msd_back;
		GameObject.Find ("Label_AmbientOcclusion").GetComponent<Text> ().text = msd_option_ambientocclusion;
		GameObject.Find ("Label_Bloom").GetComponent<Text> ().text = msd_option_bloom;
		GameObject.Find ("Label_Antialiasing").GetComponent<Text> ().text = msd_option_antialiasing;
		GameObject.Find ("Label_Language").GetComponent<Text> ().text = msd_option_language;
	}

	/// <summary>
	/// Overwrites the msd_ fields and array slots with one language's text: id 0 picks the Japanese
	/// set and id 1 the English set. Any other id matches neither block, so the fields keep the
	/// last language set, or stay empty and null if none has been set. Because the method is
	/// static, it can be called without any instance.
	/// </summary>
	public static void SetLang(int langid)
	{
		if (langid == 0) {
			msd_gametitle = "ケーキパクパクゲームDX";

			msd_beginning = "はじめから";
			msd_continuation = "つづきから";
			msd_option = "オプション";

			msd_option_ambientocclusion = "アンビエントオクルージョン";
			msd_option_bloom = "ブルーム";
			msd_option_antialiasing = "アンチエイリアシング";
			msd_option_language = "げんご";

			msd_copyright = "(C) 2018 - 2025 Example Studio";
			msd_information = "ぜんぶでステージ70しゅるい!!\nがつがつあそびつくせ!!";

			msd_stageselect = "ステージセレクト";
			msd_cakechoice = "すきなケーキをチョイス!!";
			msd_back = "もどる";

			msd_stage = "Stage ";
			msd_cake = "Cake ";
			msd_time = "Time ";
			msd_key = "Key ";
			msd_key2 = "";
			msd_key3 = "";

			msd_miss = "Miss...";
			msd_timeout = "Timeout...";
			msd_stageclear = "StageClear!!";

			msd_timelimitfew = "のこりじかんはわずか!!";

			msd_retry = "Zキー リトライ\nXキー ギブアップ";
			msd_nextstage = "Zキー つぎのステージにすすむ\nXキー ステージセレクトにもどる";
			msd_stageselectback = "Zキー ステージセレクトにもどる";
			msd_nextallstageclear = "Zキー つぎにすすむ";
			msd_pause = "PAUSE";
			msd_pause_control = "Tabキー いちじていしかいじょ\nQキー タイトルがめんへもどる";

			msd_hugecoppa = "きょだいコッパ";
			msd_hugecoppaex = "きょだいコッパEX";
			msd_hugeeyeghost = "きょだいアイゴースト";
			msd_hugeeyeghostex = "きょだいアイゴーストEX";
			msd_hugethorn = "きょだいチクチク";
			msd_hugethornex = "きょだいチクチクEX";

			msd_allstageclear = "ぜんステージクリアーおめでとう!!";
			msd_tummyfull = "おなかいっぱい...";

			// Both blocks fill all 60 slots. A slot that one block skipped would keep the other
			// language's text after a switch.
			msd_stagetitle[0] = "ステージ1\nきほんそうさになれろ!!";
			msd_stagetitle[1] = "ステージ2\nジャンプのれんしゅう";
			msd_stagetitle[2] = "ステージ3\nムーブブロックにのっておりて";
			msd_stagetitle[3] = "ステージ4\nかくされたケーキをさがせ!!";
			msd_stagetitle[4] = "ステージ5\nたいほうでてきをやっつけろ!!";
			msd_stagetitle[5] = "ステージ6\nコッパたちからにげきれ!!";
			msd_stagetitle[6] = "ステージ7\nかいてんするブロック";
			msd_stagetitle[7] = "ステージ8\nてんめつするブロック";
			msd_stagetitle[8] = "ステージ9\nめいろステージ";
			msd_stagetitle[9] = "ステージ10\nきょだいコッパとのたたかい!!";
			msd_stagetitle[10] = "ステージ11\nスロットステージ";
			msd_stagetitle[11] = "ステージ12\nのぼっておりてまたのぼる";
			msd_stagetitle[12] = "ステージ13\nマグマにちゅうい!!";
			msd_stagetitle[13] = "ステージ14\nジャンプのれんしゅう パート2";
			msd_stagetitle[14] = "ステージ15\nベルトコンベアーにちゅうい!!";
			msd_stagetitle[15] = "ステージ16\n2つのピラミッド";
			msd_stagetitle[16] = "ステージ17\nマグマジゴク";
			msd_stagetitle[17] = "ステージ18\nコッパたちからにげきれ!! パート2";
			msd_stagetitle[18] = "ステージ19\nバネにのってジャンプ!!ジャンプ!!";
			msd_stagetitle[19] = "ステージ20\nきょだいコッパとのたたかい!! リベンジ!!";
			msd_stagetitle[20] = "ステージ21\nとびまくれ!! はしりまくれ!!";
			msd_stagetitle[21] = "ステージ22\nアイゴーストにちゅうい!!";
			msd_stagetitle[22] = "ステージ23\nじめんからマグマがおそってくる!!";
			msd_stagetitle[23] = "ステージ24\nかくされたカギをさがせ!!";
			msd_stagetitle[24] = "ステージ25\nにげるケーキたち";
			msd_stagetitle[25] = "ステージ26\nてんめつするブロック パート2";
			msd_stagetitle[26] = "ステージ27\nふうせんをつかってくうちゅうさんぽ";
			msd_stagetitle[27] = "ステージ28\nアイゴーストにちゅうい!! パート2";
			msd_stagetitle[28] = "ステージ29\nかいてんするブロック パート2";
			msd_stagetitle[29] = "ステージ30\nきょだいアイゴーストとのたたかい!!";
			msd_stagetitle[30] = "ステージ31\nチクチクをよけろ!!";
			msd_stagetitle[31] = "ステージ32\nムーブブロックにのっておりて パート2";
			msd_stagetitle[32] = "ステージ33\nかくされたケーキをさがせ!! パート2";
			msd_stagetitle[33] = "ステージ34\nジャンプのれんしゅう パート3";
			msd_stagetitle[34] = "ステージ35\nたいほうでてきをやっつけろ!! パート2";
			msd_stagetitle[35] = "ステージ36\nチョウでかいスカイタワー";
			msd_stagetitle[36] = "ステージ37\nアイゴーストにちゅうい!! パート3";
			msd_stagetitle[37] = "ステージ38\nふうせんをつかってくうちゅうさんぽ パート2";
			msd_stagetitle[38] = "ステージ39\nめいろステージ パート2";
			msd_stagetitle[39] = "ステージ40\nきょだいアイゴーストとのたたかい!! リベンジ!!";
			msd_stagetitle[40] = "ステージ41\nジャンプでてきをよけろ!!";
			msd_stagetitle[41] = "ステージ42\nすうじをおぼえろ!!";
			msd_stagetitle[42] = "ステージ43\nどくぬまにちゅうい!!";
			msd_stagetitle[43] = "ステージ44\nチクチクめいろ";
			msd_stagetitle[44] = "ステージ45\nキューブをおしてケーキをたべろ!!";
			msd_stagetitle[45] = "ステージ46\nかいてんするブロック パート3";
			msd_stagetitle[46] = "ステージ47\nくずれるブロック";
			msd_stagetitle[47] = "ステージ48\nかくされたケーキをさがせ!! パート3";
			msd_stagetitle[48] = "ステージ49\nジャンプでてきをよけろ!! パート2";
			msd_stagetitle[49] = "ステージ50\nきょだいチクチクとのたたかい!!";
			msd_stagetitle[50] = "ステージ51\nチクチクをよけろ!! エキスパート";
			msd_stagetitle[51] = "ステージ52\nあっちいったりこっちいったり...";
			msd_stagetitle[52] = "ステージ53\nてんめつするブロック エキスパート";
			msd_stagetitle[53] = "ステージ54\nたいほうでてきをやっつけろ!! エキスパート";
			msd_stagetitle[54] = "ステージ55\nドクドクジゴク";
			msd_stagetitle[55] = "ステージ56\nくずれるブロック エキスパート";
			msd_stagetitle[56] = "ステージ57\nスカイダイビング";
			msd_stagetitle[57] = "ステージ58\nキューブをおしてケーキをたべろ!! エキスパート";
			msd_stagetitle[58] = "ステージ59\nチャンピオンロード";
			msd_stagetitle[59] = "ステージ60\nきょだいチクチクとのたたかい!! リベンジ!!";

			// Exactly ten remake titles, matching the array length of 10; writing index 10 or
			// above would throw IndexOutOfRangeException.
			msd_remakestagetitle[0] = "リメイクステージ1";
			msd_remakestagetitle[1] = "リメイクステージ2";
			msd_remakestagetitle[2] = "リメイクステージ5";
			msd_remakestagetitle[3] = "リメイクステージ6";
			msd_remakestagetitle[4] = "リメイクステージ11";
			msd_remakestagetitle[5] = "リメイクステージ14";
			msd_remakestagetitle[6] = "リメイクステージ16";
			msd_remakestagetitle[7] = "リメイクステージ20";
			msd_remakestagetitle[8] = "リメイクステージ21";
			msd_remakestagetitle[9] = "リメイクステージ23";
		}
		// Assigns the same fields in the same order as the block above, so a new string has to be
		// added to both.
		if (langid == 1) {
			msd_gametitle = "CakePacPacGame DX";

			msd_beginning = "Beginning";
			msd_continuation = "Continuation";
			msd_option = "Option";

			msd_option_ambientocclusion = "AmbientOcclusion";
			msd_option_bloom = "Bloom";
			msd_option_antialiasing = "Antialiasing";
			msd_option_language = "Language";

			msd_copyright = "(C) 2018 - 2025 Example Studio";
			msd_information = "70 stages in all!!\nLet's play!!";

			msd_stageselect = "Stage Select";
			msd_cakechoice = "Choose your favorite cake!!";
			msd_back = "Back";

			msd_stage = "Stage ";
			msd_cake = "Cake ";
			msd_time = "Time ";
			msd_key = "Key ";
			msd_key2 = "";
			msd_key3 = "";

			msd_miss = "Miss...";
			msd_timeout = "Timeout...";
			msd_stageclear = "StageClear!!";

			msd_timelimitfew = "Time limit slightly!!";

			msd_retry = "Z key retry\nX key give up";
			msd_nextstage = "Z key Proceed to the next stage\nReturn to X key stage select";
			msd_stageselectback = "Return to Z key stage select";
			msd_nextallstageclear = "Z key next";
			msd_pause = "PAUSE";
			msd_pause_control = "Tab key temporary stop release\nQ key Back to the title screen";

			msd_hugecoppa = "Huge Coppa";
			msd_hugecoppaex = "Huge Coppa EX";
			msd_hugeeyeghost = "Huge Eye ghost";
			msd_hugeeyeghostex = "Huge Eye ghost EX";
			msd_hugethorn = "Huge Thorn";
			msd_hugethornex = "Huge Thorn EX";

			msd_allstageclear = "All stages clear!!";
			msd_tummyfull = "Tummy full...";

			msd_stagetitle[0] = "Stage1\nbasic operation!!";
			msd_stagetitle[1] = "Stage2\nPractice of jump";
			msd_stagetitle[2] = "Stage3\nGet on and off the move block";
			msd_stagetitle[3] = "Stage4\nFind hidden cake!!";
			msd_stagetitle[4] = "Stage5\nDefeat the enemy with cannon!!";
			msd_stagetitle[5] = "Stage6\nRun away from the coppa!!";
			msd_stagetitle[6] = "Stage7\nRotating block";
			msd_stagetitle[7] = "Stage8\nBlinking block";
			msd_stagetitle[8] = "Stage9\nMaze Stage";
			msd_stagetitle[9] = "Stage10\nBattle with huge coppa!!";
			msd_stagetitle[10] = "Stage11\nSlot Stage";
			msd_stagetitle[11] = "Stage12\nUp Down Up Down";
			msd_stagetitle[12] = "Stage13\nNote the magma!!";
			msd_stagetitle[13] = "Stage14\nPractice of jump Part2";
			msd_stagetitle[14] = "Stage15\nNote the belt conveyor!!";
			msd_stagetitle[15] = "Stage16\nTwo pyramids";
			msd_stagetitle[16] = "Stage17\nMagma hell";
			msd_stagetitle[17] = "Stage18\nRun away from the coppa!! Part2";
			msd_stagetitle[18] = "Stage19\nJump!! Jump!! Riding the spring";
			msd_stagetitle[19] = "Stage20\nBattle with huge coppa!! revenge!!";
			msd_stagetitle[20] = "Stage21\nJumping around!! Running around!!";
			msd_stagetitle[21] = "Stage22\nNote the eye ghost";
			msd_stagetitle[22] = "Stage23\nMagma attacks from the ground!!";
			msd_stagetitle[23] = "Stage24\nFind hidden key!!";
			msd_stagetitle[24] = "Stage25\nRunaway cakes";
			msd_stagetitle[25] = "Stage26\nBlinking block Part2";
			msd_stagetitle[26] = "Stage27\nWalking in the air with balloons";
			msd_stagetitle[27] = "Stage28\nNote the eye ghost Part2";
			msd_stagetitle[28] = "Stage29\nRotating block Part2";
			msd_stagetitle[29] = "Stage30\nBattle with huge eye ghost!!";
			msd_stagetitle[30] = "Stage31\nAvoid thorns!!";
			msd_stagetitle[31] = "Stage32\nGet on and off the move block Part2";
			msd_stagetitle[32] = "Stage33\nFind hidden cake!! Part2";
			msd_stagetitle[33] = "Stage34\nPractice of jump Part3";
			msd_stagetitle[34] = "Stage35\nDefeat the enemy with cannon!! Part2";
			msd_stagetitle[35] = "Stage36\nUltra Gigantic Sky Tower";
			msd_stagetitle[36] = "Stage37\nNote the eye ghost Part3";
			msd_stagetitle[37] = "Stage38\nWalking in the air with balloons Part2";
			msd_stagetitle[38] = "Stage39\nMaze Stage Part2";
			msd_stagetitle[39] = "Stage40\nBattle with huge eye ghost!! revenge!!";
			msd_stagetitle[40] = "Stage41\nDodge the enemy in the jump!!";
			msd_stagetitle[41] = "Stage42\nRemember the numbers!!";
			msd_stagetitle[42] = "Stage43\nNote the swamp of poison!!";
			msd_stagetitle[43] = "Stage44\nThorn's maze";
			msd_stagetitle[44] = "Stage45\nPush the cube and eat cake!!";
			msd_stagetitle[45] = "Stage46\nRotating block Part3";
			msd_stagetitle[46] = "Stage47\nBroken blocks";
			msd_stagetitle[47] = "Stage48\nFind hidden cake!! Part3";
			msd_stagetitle[48] = "Stage49\nDodge the enemy in the jump!! Part2";
			msd_stagetitle[49] = "Stage50\nBattle with huge Thorn!!";
			msd_stagetitle[50] = "Stage51\nAvoid thorns!! Expert";
			msd_stagetitle[51] = "Stage52\nOver there and go and go here";
			msd_stagetitle[52] = "Stage53\nBlinking block Expert";
			msd_stagetitle[53] = "Stage54\nDefeat the enemy with cannon!! Expert";
			msd_stagetitle[54] = "Stage55\nPoison hell";
			msd_stagetitle[55] = "Stage56\nBroken blocks Expert";
			msd_stagetitle[56] = "Stage57\nsky diving";
			msd_stagetitle[57] = "Stage58\nPush the cube and eat cake!! Expert";
			msd_stagetitle[58] = "Stage59\nchampion's road";
			msd_stagetitle[59] = "Stage60\nBattle with huge Thorn!! revenge!!";

			msd_remakestagetitle[0] = "Remake Stage1";
			msd_remakestagetitle[1] = "Remake Stage2";
			msd_remakestagetitle[2] = "Remake Stage5";
			msd_remakestagetitle[3] = "Remake Stage6";
			msd_remakestagetitle[4] = "Remake Stage11";
			msd_remakestagetitle[5] = "Remake Stage14";
			msd_remakestagetitle[6] = "Remake Stage16";
			msd_remakestagetitle[7] = "Remake Stage20";
			msd_remakestagetitle[8] = "Remake Stage21";
			msd_remakestagetitle[9] = "Remake Stage23";
		}
	}
}

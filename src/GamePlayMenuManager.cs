using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GamePlayMenuManager : MonoBehaviour {
	[Header("Define default Language:\n0 - English,\n1 - Arabic,\n2 - Chinese.")]public int DefaultLanguage;

	// This object receive NextLevel Event
	public Transform SendMessageToObject;

	[Header("add Menu Items From Main Menu, GameOver and Wins Scene")]
	public List <MenuItems> MenuItem;

	void Start () {
		Time.timeScale = 1;

		// An unset key reads as 0, so only the first launch uses DefaultLanguage; later launches
		// reuse the saved choice.
		if (PlayerPrefs.GetInt("FirstStart" ) == 0) {
			PlayerPrefs.SetInt("FirstStart" , 1);
			ChoseLanguage(DefaultLanguage);
		}
		else {
			ChoseLanguage(PlayerPrefs.GetInt("language"));
		}
	}

	/* this is a function to change language
	 * 0 - English
	 * 1 - العربية
	 * 2 - 中国的
	 */
	public void ChoseLanguage(int num){
		// Saved before the loop because CorrentLines reads the language back from PlayerPrefs
		// instead of taking num.
		PlayerPrefs.SetInt("language" , num);

		if (MenuItem.Count > 0) {
			for (int i = 0; i < MenuItem.Count; i++) {
				// num indexes Languages, so every item needs an entry for each language number or
				// this throws.
				MenuItem[i].UiItem.text = ArabicFixer.Fix(MenuItem[i].Languages[num]);
				CorrentLines(MenuItem[i].UiItem);
			}
		}

		ChangeLanguage[] cl = FindObjectsOfType<ChangeLanguage>();
		foreach( ChangeLanguage x in cl){
			x.ChangeTheLanguage();
		}
	}

	// this function need your attention only if you adding a new language.
	void CorrentLines(Text TextObject){
		int num = PlayerPrefs.GetInt("language");

		// this "if" will corrent lines of Arabic and Chines text.
		if (num == 1 || num == 2) {
			string[] words = TextObject.text.Split(' ');
			// Only texts with more than three space-separated words get the leading line break.
			if (words.Length > 3) {
				TextObject.text = "\n"+TextObject.text;
				TextObject.lineSpacing = -1;
			}
		}

		else
			TextObject.lineSpacing = 1;
	}

	// pause and play the game
	public void PauseGame(int value){
		// 0 pauses, 1 resumes.
		Time.timeScale = value;
	}

	// go to the next level
	public void NextLevel(){
		if (SendMessageToObject != null) {
			// DontRequireReceiver keeps this quiet if the target has no NextLevel method.
			SendMessageToObject.SendMessage("NextLevel" , SendMessageOptions.DontRequireReceiver);
		}
		Time.timeScale = 1;
	}

	// restart the current level
	public void Restart(){
		Application.LoadLevel(Application.loadedLevelName);
		Time.timeScale = 1;
	}

	// return to the main menu
	public void GoToMainMenu(string levelName)
	{
		Application.LoadLevel(levelName);
	}

	// quit the app and return to desktop or smartphone
	public void AppQuit()
	{
		Application.Quit();
	}

	// go to my company's website
	public void CompanySite()
	{
		Application.OpenURL("http://www.studio.example/");
	}

	[System.Serializable ]
	public struct MenuItems {
		public string ItemTitle;
		public Text UiItem;
		[Header("add translats depends on added languages")]
		public List <string> Languages;
	}
}

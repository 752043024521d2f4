/*
 * Runs the main menu. Start resets the time scale, schedules hiding the rating prompt, applies the
 * saved language and quality from PlayerPrefs (or defaults on first run), and shows the first
 * tutorial page. ChoseLanguage saves the choice before CorrentLines reads it back, then updates
 * the menu texts and every ChangeLanguage object. Level buttons store the scene name in
 * currentLevelName, show the loading screen and load it 0.1 seconds later through Invoke.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainMenu_Manager : MonoBehaviour
{
	public int DefaultLanguage;

	public GameObject LoadingScreen;

	public RateApp AppRating;
	public LanguagesButtonIcons LanguageButton;
	public Tutorials TutorialWindow;
	public List<MenuItems> MenuItem;


	private string currentLevelName = string.Empty;

	private void Start ()
	{
		// Invoke delays run on scaled time, so the time scale must be 1 for the rating and level
		// timers below to fire on schedule.
		Time.timeScale = 1;

		if(AppRating.UIText != null && AppRating.HideMessage > 0)
			Invoke("HideRateText",AppRating.HideMessage);


		// A missing "FirstStart" key reads as 0, so only the first run saves the flag and applies
		// DefaultLanguage with quality level 2.
		if(PlayerPrefs.GetInt("FirstStart") == 0)
		{
			PlayerPrefs.SetInt("FirstStart",1);
			ChoseLanguage(DefaultLanguage);
			SetQuality(2);
		}
		else
		{
			ChoseLanguage(PlayerPrefs.GetInt("language"));
			SetQuality(PlayerPrefs.GetInt("QualityNum"));
		}


		// Tutorial Pages
		TutorialWindow.ImagePrev.texture = TutorialWindow.Images[TutorialWindow.IndexPage];
		// The image above is indexed by IndexPage, so an empty Images array throws there.
		TutorialWindow.IndexPageUI.text = "1/" + TutorialWindow.Images.Length;
	}

	/// <summary>
	/// num indexes LanguageButton.Icons and every item's Languages list, so each needs an entry at
	/// that position. The choice is saved first because CorrentLines reads it back from
	/// PlayerPrefs.
	/// </summary>
	public void ChoseLanguage (int num)
	{
		PlayerPrefs.SetInt("language", num);

		// Change the Language button 
		LanguageButton.UIImage.texture = LanguageButton.Icons [num];


		// Change the Items Languages
		if(MenuItem.Count > 0)
		{
			for(int i=0; i<MenuItem.Count; i++)
			{
				MenuItem[i].UIItem.text = ArabicSupport.ArabicFixer.Fix(MenuItem[i].Languages[num]);
				CorrentLines(MenuItem[i].UIItem);
			}
		}



		// This covers active ChangeLanguage components in loaded scenes, which refresh their own
		// texts.
		ChangeLanguage[] T = (ChangeLanguage[])FindObjectsOfType(typeof(ChangeLanguage));
		foreach (ChangeLanguage C in T) 
		{
			C.ChangeTheLanguage();
		}
	}

	/// <summary>
	/// For stored languages 1 and 2, text of more than three space-separated words (for example "a
	/// b c d" splits into 4) gets a leading newline and line spacing -1. Any other language resets
	/// spacing to 1.
	/// </summary>
	private void CorrentLines (Text TextObject)
	{
		if(PlayerPrefs.GetInt("language") == 1 || PlayerPrefs.GetInt("language") == 2)
		{
			string [] LineCheck = TextObject.text.Split(" "[0]);
			
			if(LineCheck.Length > 3)
			{
				TextObject.text = "\n" + TextObject.text;
				TextObject.lineSpacing = -1;
			}
		}
		else
			TextObject.lineSpacing = 1;
	}

	public void SetQuality (int num)
	{
		QualitySettings.SetQualityLevel (num, true);
		PlayerPrefs.SetInt("QualityNum", num);
	}

	/// <summary>
	/// The index wraps once. With 4 images, +1 from 3 gives 4, which resets to 0, and -1 from 0
	/// becomes 3.
	/// </summary>
	public void Change_Tutorial_Page (int num)
	{
		TutorialWindow.IndexPage += num;
		
		if(TutorialWindow.IndexPage > TutorialWindow.Images.Length-1)
			TutorialWindow.IndexPage = 0;
		else
		if(TutorialWindow.IndexPage < 0)
			TutorialWindow.IndexPage = TutorialWindow.Images.Length-1;
		
		TutorialWindow.ImagePrev.texture = TutorialWindow.Images[TutorialWindow.IndexPage];
		// The label is one-based, so index 0 of 4 shows "1/4".
		TutorialWindow.IndexPageUI.text = (TutorialWindow.IndexPage+1) + "/" + TutorialWindow.Images.Length;
	}




	/// <summary>
	/// The loading screen is shown at once. The 0.1 second delay lets frames draw it before the
	/// load starts.
	/// </summary>
	public void ContinuePlaying (string levelName)
	{
		currentLevelName = levelName;
		LoadingScreen.SetActive(true);
		Invoke ("StartLevel", 0.1f);
	}
	
	/// <summary>
	/// This resets the stored "LevelNum" to 1, then loads the same way as ContinuePlaying.
	/// </summary>
	public void StartOver (string levelName)
	{
		currentLevelName = levelName;
		
		// Start the levels from begin
		PlayerPrefs.SetInt("LevelNum", 1);
		
		LoadingScreen.SetActive(true);
		Invoke ("StartLevel", 0.1f);
	}
	
	private void StartLevel ()
	{
		Application.LoadLevel (currentLevelName);
	}


	public void RateTheApp ()
	{
		// The URL is MarketLink and PackageName joined with nothing between them.
		Application.OpenURL (AppRating.MarketLink + AppRating.PackageName);
	}

	public void btn_ShareGameLink ()
	{
		// This depends on ShareTextWithImage.instance having been set by that component's Awake.
		ShareTextWithImage.instance.ShareText ("Race Cars Shooting" + "\n" + AppRating.MarketLink + AppRating.PackageName);
	}

	public void CompanySite()
	{
		Application.OpenURL ("http://www.studio.example/");
	}

	public void Facebook()
	{
		Application.OpenURL ("https://www.facebook.com/ExampleStudioPage/");
	}

	public void AppQuit()
	{
		Application.Quit();
	}

	public void PrivacyPolicy()
	{
		Application.OpenURL ("http://www.studio.example/Privacy_Policy/privacy_policy_en.html");
	}

	private void HideRateText ()
	{
		// This runs from Start after HideMessage seconds.
		AppRating.UIText.SetActive(false);
	}


	[System.Serializable]
	public struct LanguagesButtonIcons
	{
		public RawImage UIImage;
		public List<Texture2D> Icons;
	}

	[System.Serializable]
	public struct Tutorials
	{
		public RawImage ImagePrev;
		public Text IndexPageUI;
		public Texture2D[] Images;
		public int  IndexPage;
	}

	[System.Serializable]
	public struct MenuItems
	{
		public string ItemTitle;
		public Text UIItem;
		public List<string> Languages;
	}

	[System.Serializable]
	public struct RateApp
	{
		/// <summary>
		/// The prompt is hidden after this many seconds. Zero or less keeps it shown.
		/// </summary>
		public float HideMessage;

		public string MarketLink;

		public string PackageName;

		public GameObject UIText;
	}
}

using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChangeLanguage : MonoBehaviour {

	public List <string> Languages;

	// the menus call this after a language is chosen
	public void ChangeTheLanguage(){
		GetComponent<Text>().text = ArabicFixer.Fix(Languages[PlayerPrefs.GetInt("language")]);
	}
}

/*
 * Preloads an ad on Start. When Escape is released, it quits unless StartAppWrapper.onBackPressed
 * returns true.
 */
using UnityEngine;
using StartApp;

public class StartAppBackPlugin : MonoBehaviour {
	
	void  Start (){
		// Preload the ad
		StartAppWrapper.loadAd ();
	}	
	
	void  Update (){
		if ( Input.GetKeyUp (KeyCode.Escape) && !StartAppWrapper.onBackPressed ( name) ){
			exit ();
		}
	}
	
	void  exit (){
		Application.Quit ();
	}
}

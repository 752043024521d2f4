/*
 * Shares content through Android send intents built with Unity's Java bridge. One intent carries
 * an image URI and text, the other text and a subject. Each opens the system app chooser from
 * Unity's current activity, and both do nothing in the editor. The static instance set in Awake
 * lets other scripts, such as the menu manager, call ShareText without holding a reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareTextWithImage : MonoBehaviour {

	/// <summary>
	/// Each Awake overwrites this, so the last instance to wake is the one used.
	/// </summary>
	public static ShareTextWithImage instance;

	void Awake()
	{
		// Set the instance
		instance = this;
	}	

	public void Btn_ShareImageWithText (string filepath)
	{
		ShareImageWithText (filepath, "Race Cars Shooting , Snapshot");
	}

	public void Btn_ShareTextOnly (InputField input)
	{
		ShareText(input.text);
	}
	
	// Share Image With Text
	public void ShareImageWithText(string imagepath ,string text)
	{
		// Only the editor is excluded, so any other platform builds Android objects.
		if (!Application.isEditor)
		{
			AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
			// The path is passed to Uri.parse unchanged, so it must already be a valid URI string.
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject> ("parse", imagepath);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"),text);
			// The MIME type tells receiving apps that the stream is a JPEG image.
			intentObject.Call<AndroidJavaObject>("setType","image/jpeg");
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			// createChooser makes the user pick the target app, and the string is the chooser's
			// title.
			AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Race Cars Shooting");
			currentActivity.Call("startActivity", chooser);
		}
	}
	
	// Share Text Only
	public void ShareText(string text)
	{
		if (!Application.isEditor)
		{
			AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"),text);
			// The subject is a separate extra that apps such as mail clients can use as a title.
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"),"Race Cars Shooting");
			intentObject.Call<AndroidJavaObject>("setType","text/plain");
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Race Cars Shooting");
			currentActivity.Call("startActivity", chooser);
		}
	}
}

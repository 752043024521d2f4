/*
 * Initializes the StartApp ad wrapper, optionally adds a banner at start, and requests banner,
 * full-page, offer-wall and rewarded-video ads through one string-keyed dispatcher. Static fields
 * link SDK listener callbacks to Unity's main loop. The video listener only raises a flag, and
 * Update later consumes it to send a message to a configured object. OnGUI draws test buttons that
 * route into the same dispatcher and shows the latest status text. An optional coroutine polls a
 * web request to toggle a no-connection window.
 */
using UnityEngine;
using System.Collections;

public class StartApp_Ads : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null until this component has awoken.
    /// </summary>
    public static StartApp_Ads 	instance;
	/// <summary>
	/// Latest status text shown by OnGUI, overwritten by CallAd and by every listener callback.
	/// </summary>
	public static string msg 		 = string.Empty;
	public static bool 	isVideoCompleted;
	public static bool 	BannerCreated;

	public bool ShowBanner;
	public bool ShowBanner_Top;

    public Transform SendMessageVideoCompleted;
    public string MessageVideoCompleted;
    public bool ShowTestButtons = true;

    public bool CheckForConnection = true;
    public float TimeToRecheck = 5;
    public GameObject CheckInternetWindow;
    private bool Connected = false;

    void Awake()
	{ 
		instance 	= this;
	}

	void Start()
	{
        if (CheckForConnection && CheckInternetWindow != null)
        {
            //check for connection
            StartCoroutine(checkInternetConnection());

            // Repeats the check every TimeToRecheck seconds, starting immediately.
            InvokeRepeating("CheckForInternet", 0, TimeToRecheck);
        }
        isVideoCompleted = false;

        StartApp.StartAppWrapper.init();

        if (ShowBanner || ShowBanner_Top)
            CallAd("banner");
    }

    public void CheckForInternet()
    {
        StartCoroutine(checkInternetConnection());
    }

    IEnumerator checkInternetConnection()
    {
        // Any request error counts as offline.
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            CheckInternetWindow.SetActive(true);
            // Going offline shows the window and stops the repeating check.
            CancelInvoke("CheckForInternet");
            Connected = false;
        }
        else if (Connected == false)
        {
            // Connected makes this branch run only on the first success after start or after a
            // failure, so the window is hidden and polling restarted once rather than on every
            // check.
            CheckInternetWindow.SetActive(false);
            InvokeRepeating("CheckForInternet", 0, TimeToRecheck);
            Connected = true;
        }
        www.Dispose();
    }

    /// <summary>
    /// Only sets the static flag; the completion message is sent later from Update.
    /// </summary>
    public class VideoListenerImplementation : StartApp.StartAppWrapper.VideoListener
    {
        //Occurs when the video ad is finished. Execute your code to offer a reward to the user.
        public void onVideoCompleted()
        {
            isVideoCompleted = true;
        }
    }

    public class AdEventListenerImplementation : StartApp.StartAppWrapper.AdEventListener
    {
        StartApp.StartAppWrapper.AdDisplayListener adDisplayListener = new AdDisplayListenerImplementation();
        public void onReceiveAd()
        {
            msg = "Receive Ad";
            // The ad is shown as soon as it arrives, with this listener reporting display events.
            StartApp.StartAppWrapper.showAd(adDisplayListener);
        }

        public void onFailedToReceiveAd()
        {
            msg = "Failed To Receive Ad";
        }
    }

    public class AdDisplayListenerImplementation : StartApp.StartAppWrapper.AdDisplayListener
    {
        public void adHidden()
        {
            msg = "Ad Hidden";
        }

        public void adDisplayed()
        {
            msg = "Receive Ad";
        }

        public void adClicked()
        {
            msg = "Ad Clicked";
        }
    }

    void OnGUI()
    {
        if (ShowTestButtons)
        {
            // Anchored 300 pixels above the bottom edge so it tracks screen size.
            GUI.Label(new Rect(0, Screen.height - 300, 200, 300), msg);
            if (GUI.Button(new Rect(0, 0, 200, 100), "Show Banner"))
            {
                CallAd("banner");
            }
            if (GUI.Button(new Rect(210, 0, 200, 100), "Hide Banner"))
            {
                CallAd("hidebanner");
            }


            if (GUI.Button(new Rect(0, 110, 200, 100), "Load Full Page"))
            {
                CallAd("fullscreen");
            }
            if (GUI.Button(new Rect(0, 220, 200, 100), "Load Offer Wall"))
            {
                CallAd("offer");
            }
            if (GUI.Button(new Rect(0, 330, 200, 100), "Load Video"))
            {
                CallAd("video");
            }
            if (GUI.Button(new Rect(0, 460, 200, 100), "Show Last Ad"))
            {
                CallAd("show");
            }
            if (GUI.Button(new Rect(Screen.width - 200, Screen.height - 100, 200, 100), "Quit"))
            {
                QuitApp();
            }
        }
    }

    void Update()
	{
		if (isVideoCompleted)
		{
			// Cleared before forwarding so one completion triggers exactly one message.
			isVideoCompleted = false;
			// DontRequireReceiver avoids an error when the target has no method named
			// MessageVideoCompleted.
			if (SendMessageVideoCompleted != null)
				SendMessageVideoCompleted.SendMessage(MessageVideoCompleted, SendMessageOptions.DontRequireReceiver);
			msg = "Video Completed";
		}
	}

	/// <summary>
	/// Unknown types only update msg. For example, "banner" with ShowBanner_Top set adds a top
	/// banner, and "show" displays whatever ad was loaded last.
	/// </summary>
	public void CallAd(string type)
	{
		msg = type;
		if (type == "video")
		{
			// A fresh listener is registered before loading, so the completion flag is tied to
			// this request.
			VideoListenerImplementation videoListener = new VideoListenerImplementation();
			StartApp.StartAppWrapper.setVideoListener(videoListener);
			StartApp.StartAppWrapper.loadAd(StartApp.StartAppWrapper.AdMode.REWARDED_VIDEO);
			StartApp.StartAppWrapper.showAd();
		}
		else if (type == "fullscreen")
		{
			StartApp.StartAppWrapper.loadAd(StartApp.StartAppWrapper.AdMode.FULLPAGE);
			StartApp.StartAppWrapper.showAd();
		}
		else if (type == "offer")
		{
			StartApp.StartAppWrapper.loadAd(StartApp.StartAppWrapper.AdMode.OFFERWALL);
			StartApp.StartAppWrapper.showAd();
		}
		else if (type == "banner")
		{
			BannerCreated = true;
			// Position depends only on ShowBanner_Top; ShowBanner alone gives a bottom banner.
			if(ShowBanner_Top)
				StartApp.StartAppWrapper.addBanner(StartApp.StartAppWrapper.BannerType.AUTOMATIC, StartApp.StartAppWrapper.BannerPosition.TOP);
			else
				StartApp.StartAppWrapper.addBanner(StartApp.StartAppWrapper.BannerType.AUTOMATIC, StartApp.StartAppWrapper.BannerPosition.BOTTOM);
		}
		else if (type == "hidebanner")
		{
			BannerCreated = false;
			StartApp.StartAppWrapper.removeBanner();
		}
		else if (type == "show")
		{
			StartApp.StartAppWrapper.showAd();	
		}
	}

	public void QuitApp()
	{
		// Has no effect in the Unity editor.
		Application.Quit();	
	}
}

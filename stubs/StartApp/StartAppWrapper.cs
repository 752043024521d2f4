// Stand-in for the StartApp ad SDK, an ad service that can't be reached here: no network; each call
// prints one line, and the loaded ad is kept so that showAd and onBackPressed have one to show.
using System;

namespace StartApp
{
    public class StartAppWrapper
    {
        public enum AdMode { FULLPAGE, OFFERWALL, REWARDED_VIDEO }
        public enum BannerType { AUTOMATIC }
        public enum BannerPosition { TOP, BOTTOM }

        public interface VideoListener { void onVideoCompleted(); }
        public interface AdEventListener { void onReceiveAd(); void onFailedToReceiveAd(); }
        public interface AdDisplayListener { void adHidden(); void adDisplayed(); void adClicked(); }

        static AdMode? loaded;
        static VideoListener videoListener;

        static void Say(string line) => Console.WriteLine("StartApp " + line);

        public static void init() => Say("init");
        public static void loadAd() => loadAd(AdMode.FULLPAGE);
        public static void loadAd(AdMode mode) { Say("loadAd " + mode); loaded = mode; }

        /// <summary>Shows the loaded ad; a rewarded video is watched to its end.</summary>
        public static void showAd()
        {
            Say("showAd " + loaded);
            if (loaded == AdMode.REWARDED_VIDEO) videoListener?.onVideoCompleted();
        }

        public static void showAd(AdDisplayListener listener)
        {
            showAd();
            if (loaded != null) listener.adDisplayed();
        }

        /// <summary>Shows the loaded ad as the back ad and uses it up; false where none is loaded.</summary>
        public static bool onBackPressed(string gameObjectName)
        {
            Say("onBackPressed " + gameObjectName + " " + loaded);
            bool shown = loaded != null;
            loaded = null;
            return shown;
        }

        public static void addBanner(BannerType type, BannerPosition position) => Say("addBanner " + type + " " + position);
        public static void removeBanner() => Say("removeBanner");
        public static void setVideoListener(VideoListener listener) { Say("setVideoListener"); videoListener = listener; }
    }
}

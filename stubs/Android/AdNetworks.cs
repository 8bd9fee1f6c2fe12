// Plain stand-ins for the two ad network plugins (Java: com.google.unity.GPAdMobPluginPB and
// com.valranix.unity.AmazonAdPlugin); ad networks are not rebuilt. A requested banner loads and
// OnReceiveAd goes back to the handler (a banner view with no ad unit id fails instead); an interstitial is ready once loaded; showing one sends
// OnPresentScreen and OnDismissScreen. Each prints what it does.
using System;
using UnityEngine;
using com.unity3d.player;

namespace com.unity3d.player
{
    internal class AdNetwork
    {
        readonly string network;
        public string handler = string.Empty, bannerId;
        public bool interstitialLoaded;

        public AdNetwork(string network) { this.network = network; }

        public void CreateBanner(string publisherId)
        {
            bannerId = publisherId;
            Console.WriteLine(network + ": banner view created for " + publisherId);
        }

        public void RequestBanner()
        {
            if (string.IsNullOrEmpty(bannerId))
            {
                Console.WriteLine(network + ": banner request failed, no ad unit id");
                UnityPlayer.UnitySendMessage(handler, "OnFailedToReceiveAd", "Invalid ad unit id");
            }
            else
                UnityPlayer.UnitySendMessage(handler, "OnReceiveAd", string.Empty);
        }
        public void ShowBanner() { Console.WriteLine(network + ": banner shown"); }
        public void HideBanner() { Console.WriteLine(network + ": banner hidden"); }

        public void LoadInterstitial()
        {
            interstitialLoaded = true;
            Console.WriteLine(network + ": interstitial loaded");
        }

        public bool ShowInterstitial()
        {
            if (!interstitialLoaded)
                return false;
            interstitialLoaded = false;
            Console.WriteLine(network + ": interstitial shown");
            UnityPlayer.UnitySendMessage(handler, "OnPresentScreen", string.Empty);
            UnityPlayer.UnitySendMessage(handler, "OnDismissScreen", string.Empty);
            return true;
        }
    }
}

namespace com.google.unity
{
    public static class GPAdMobPluginPB
    {
        static readonly AdNetwork ads = new AdNetwork("AdMob");
        public static string VERSION = "1.2.1";
        public static int AdHeight { get { return (int)(50 * Screen.dpi / 160); } }
        public static bool DidShowInterstitial;

        public static void initializePlugin(AndroidJavaObject activity) { }
        public static void setCallbackHandlerName(string name) { ads.handler = name; }
        public static void createBannerView(string publisherId, string adSize, bool positionAtTop) { ads.CreateBanner(publisherId); }
        public static void requestBannerAd(bool isTesting, string extras) { ads.RequestBanner(); }
        public static void showBannerView() { ads.ShowBanner(); }
        public static void hideBannerView() { ads.HideBanner(); }
        public static void setTestDeviceIDs(string[] deviceIDs) { }
        public static void requestInterstitialView(bool isTesting, string adUnitId) { ads.LoadInterstitial(); }
        public static bool interstitialReady() { return ads.interstitialLoaded; }
        public static void showInterstitial(bool isTesting) { DidShowInterstitial = ads.ShowInterstitial(); }
    }
}

namespace com.valranix.unity
{
    public static class AmazonAdPlugin
    {
        static readonly AdNetwork ads = new AdNetwork("Amazon");
        public static string VERSION = "1.2.1";
        public static bool DidShowInterstitial;

        public static void initializePlugin(AndroidJavaObject activity) { }
        public static void setCallbackHandlerName(string name) { ads.handler = name; }
        public static void createBannerView(string appId, bool positionAtTop) { ads.CreateBanner(appId); }
        public static void reCreateBannerView() { ads.CreateBanner(ads.bannerId); }
        public static void requestBannerAd(bool isTesting) { ads.RequestBanner(); }
        public static void showBannerView() { ads.ShowBanner(); }
        public static void hideBannerView() { ads.HideBanner(); }
        public static string getAdSize() { return "SIZE: " + Screen.width + "," + (int)(90 * Screen.dpi / 160); }
        public static void createInterstitialAd(AndroidJavaObject activity, string appId) { ads.LoadInterstitial(); }
        public static bool isInterstitialReady() { return ads.interstitialLoaded; }
        public static void showInterstitialAd() { DidShowInterstitial = ads.ShowInterstitial(); }
    }
}

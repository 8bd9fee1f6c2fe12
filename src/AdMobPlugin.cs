/*
 * Wraps a native Android ad class behind the PBAdPlugin interface for banners and interstitials.
 * CreatePlugin builds a GameObject carrying the component, parents it under the ad manager when
 * one is given, and passes it to AdManager.AddPluginToList. Awake then loads the static Java
 * class, sets IDs and banner height, and initializes the native side only when its VERSION
 * matches. Overrides forward to static Java calls while keeping the base class's visibility,
 * timing and enabled flags in step, and the On* methods turn native events into base class events.
 */
using UnityEngine;
using System;
using ValraNix;


public class AdMobPlugin : PBAdPlugin
{
	const string pluginName = "com.google.unity.GPAdMobPluginPB";
	const string pluginVersion = "1.2.1";
	
	
	public AdMobPlugin ()
	{
	}

	/// <summary>
	/// Shared by all instances and assigned only on Android; elsewhere it stays null, so every
	/// native call in this class sits behind a platform check.
	/// </summary>
	static AndroidJavaClass pluginClass;
	
	public static void CreatePlugin(GameObject adManagerObject)
	{
		GameObject adobject = new GameObject();
		AdMobPlugin plugin = adobject.AddComponent<AdMobPlugin>();
		
		if(adManagerObject != null)
		{
			adobject.transform.parent = adManagerObject.transform;
		}

		AdManager.AddPluginToList(plugin);
	}
	
	void Awake()
	{
		if(UnityEngine.Application.platform == RuntimePlatform.Android){
			pluginClass = new AndroidJavaClass(pluginName);
		}
		
		providerName = PBAdPlugin.PB_AdMob;
		
		bannerAppID = PBProjectProperties.AdMobBannerID;
		interstitialAppID = PBProjectProperties.AdMobInterstitialID;
        // Calculate the correct height based on the current device.
        if (Screen.dpi == 0)
        {
            adHeight = 50;
        }
        else
        {
            // Scales the 50-unit banner from a 160 dpi baseline and truncates after adding 0.9: at
            // 320 dpi 100.9 becomes 100, at 200 dpi 63.4 becomes 63.
            adHeight = (int)(0.9f + 50.0f * Screen.dpi / 160.0f);
        }
		gameObject.name = "_" + GetType().ToString();
		callbackname = this.gameObject.name;
		// The handler name is the renamed GameObject, e.g. "_AdMobPlugin", and is kept in
		// callbackname so CreateBannerView can send it again before creating a banner.
		SetCallbackHandlerName(this.gameObject.name);
		DontDestroyOnLoad(this);
		didRequestAd = false;
		
		lastTime = Time.realtimeSinceStartup;
		if(UnityEngine.Application.platform != RuntimePlatform.Android){
			return;
		}
		
		String version = pluginClass.GetStatic<String>("VERSION");
		// On a mismatch the error is logged and initializePlugin is not called for this instance.
		if(version != pluginVersion) {
			Debug.LogError(pluginName + " version is : "  + version + ", expected " + pluginVersion);
			return;
		}
		else{
			Debug.Log(pluginName + " version is : " + version);
		}
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		pluginClass.CallStatic("initializePlugin", activity);
	}
	
	public override void CreateBannerView (string publisherId, string adSize, bool positionAtTop) {
		// The requested size and position are saved for RecreateBannerView, which replays them
		// with bannerAppID; the native call itself always receives SMART_BANNER.
		bannerAdSize = adSize;
		bannerAdPosition = positionAtTop;
		if(UnityEngine.Application.platform == RuntimePlatform.Android){
			//must use smart banner for android
			adSize = "SMART_BANNER";
			
			SetCallbackHandlerName(callbackname);
			
			pluginClass.CallStatic("createBannerView", publisherId, adSize, positionAtTop);
			
			bannerEnabled = true;
			bannerInvalid = false;
			lastTime = Time.realtimeSinceStartup;
				
		}
		
		adVisible = false;
	}
	
	public override void RecreateBannerView() {
		Debug.Log("Recreating the banner view!");
		CreateBannerView(bannerAppID,bannerAdSize,bannerAdPosition);
	}
	
	public override void SetTestDeviceIDs (String[] deviceIDs)
	{
		if(UnityEngine.Application.platform != RuntimePlatform.Android){
			return;
		}
		pluginClass.CallStatic("setTestDeviceIDs", new object[]{deviceIDs});
	}

    public override int GetAdHeight()
    {
        int height = 50;
        if (UnityEngine.Application.platform != RuntimePlatform.Android || bannerInvalid)
        {
            return height;
        }


        // Off Android or when bannerInvalid is set the fixed 50 is returned; otherwise the native
        // static field supplies the height.
        height = pluginClass.GetStatic<int>("AdHeight");
        return height;
    }

    public override void RequestBannerAd (bool isTesting, String extras = null) {
		if(UnityEngine.Application.platform != RuntimePlatform.Android || bannerInvalid){
			return;
		}
		didRequestAd = true;
		lastTime = Time.realtimeSinceStartup;
		lastBannerRequestFailed = false;
		bannerEnabled = true;
		pluginClass.CallStatic("requestBannerAd", isTesting, extras);
	}
	
	public override void SetCallbackHandlerName (String callbackHandlerName) {
		if(UnityEngine.Application.platform == RuntimePlatform.Android){
			pluginClass.CallStatic("setCallbackHandlerName", callbackHandlerName);
		}
	}
	
	public override void HideBannerView () {
		if(UnityEngine.Application.platform != RuntimePlatform.Android){
			return;
		}
		
		pluginClass.CallStatic("hideBannerView");
		adVisible = false;	
		// Zero marks the banner as off screen; ShowBannerView stamps the real time it was shown.
		displayedTime = 0;
	}

	public override void ShowBannerView () {
		if(UnityEngine.Application.platform != RuntimePlatform.Android || bannerInvalid){
			return;
		}
		
		pluginClass.CallStatic("showBannerView");
		adVisible = true;
		displayedTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Native event entry points: each forwards to the base raiser, which makes this plugin
	/// currentAdPlugin and fires the matching event; only the failure message is passed on.
	/// </summary>
	public void OnReceiveAd(String unusedMessage){
		onRecieveAd();
	}
	
	public void OnFailedToReceiveAd(String message){
		onFailedToReceiveAd(message);
	}
	public void OnPresentScreen(String unusedMessage){
		onShowingOverlay();
	}
	public void OnDismissScreen(String unusedMessage){
		onDismissedOverlay();
	}
	public void OnLeaveApplication(String unusedMessage){ 
		onLeavingApplication();
	}

	public override void RequestInterstitialAd(bool isTesting, string AdMobID){
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		interstitialEnabled = true;
		pluginClass.CallStatic("requestInterstitialView", isTesting,AdMobID);
		didRequestInterstitial = true;
		lastInterstitialRequestTime = Time.realtimeSinceStartup;
	}

	public override bool isInterstitialReady(){
		if(Application.platform != RuntimePlatform.Android || !interstitialEnabled)
			return false;

		// Cooldown: with minTimeBetweenInterstitials 30 and a last display at 100 s, a check at
		// 120 s returns false without asking the native side.
		if(Time.realtimeSinceStartup - lastTimeInterstitialDisplayed < minTimeBetweenInterstitials)
			return false;

		return pluginClass.CallStatic<bool>("interstitialReady");
	}
	
	public override bool showInterstitial(bool isTesting){
		if(Application.platform != RuntimePlatform.Android || !interstitialEnabled)
			return false;
		// True means only that the show call was issued; didShowInterstitial reads the native flag
		// for the outcome.
		pluginClass.CallStatic("showInterstitial", isTesting);
		return true;
	}

	public override bool didShowInterstitial(){
		if(Application.platform != RuntimePlatform.Android)
			return false;

		return pluginClass.GetStatic<bool>("DidShowInterstitial");
	}
}

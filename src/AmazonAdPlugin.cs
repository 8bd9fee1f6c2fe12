/*
 * Wraps a second native Android ad class behind PBAdPlugin, with the same creation, Awake
 * initialization and version check as the other plugin. Beyond forwarding calls, it refreshes a
 * visible banner from Update every refreshRate seconds (60 after Awake), keeps banners hidden in
 * landscape, creates the native interstitial lazily on the first request, and parses the banner
 * height out of a size string returned by the native side. Banner load and failure events are
 * dropped while bannerEnabled is false.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using ValraNix;

public class AmazonAdPlugin : PBAdPlugin
{
	public const string pluginName = "com.valranix.unity.AmazonAdPlugin";
	const string pluginVersion = "1.2.1";
	
	
	public AmazonAdPlugin ()
	{
	}
	
	static AndroidJavaClass pluginClass;
	
	/// <summary>
	/// Set after the first RequestInterstitialAd creates the native interstitial; until then
	/// isInterstitialReady reports false without a native call.
	/// </summary>
	bool didCallCreateInterstitial =  false;


	public static void CreatePlugin(GameObject adManagerObject)
	{
		GameObject adobject = new GameObject();
		AmazonAdPlugin plugin = adobject.AddComponent<AmazonAdPlugin>();
		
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
		providerName = PBAdPlugin.PB_AmazonAds;
		bannerAppID = PBProjectProperties.AmazonAppID;
		interstitialAppID = PBProjectProperties.AmazonAppID;
		
		gameObject.name = "_" + GetType().ToString();
		SetCallbackHandlerName(this.gameObject.name);
		DontDestroyOnLoad(this);
		
		lastTime = Time.realtimeSinceStartup;
		// Seconds between automatic banner refreshes in Update; a value of 0 turns refreshing off.
		refreshRate = 60.0f;

		if(UnityEngine.Application.platform != RuntimePlatform.Android){
			return;
		}
		
		String version = pluginClass.GetStatic<String>("VERSION");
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
	
	void Update () {
		if (bannerEnabled && !bannerInvalid) {
			if(adVisible && refreshRate != 0) {
				float currentTime = Time.realtimeSinceStartup;
				// RequestBannerAd resets lastTime, so a banner shown at 10 s is re-requested on
				// the first frame after 70 s. In landscape that request hides the banner instead,
				// which clears adVisible and stops these refreshes until ShowBannerView.
				if(currentTime - lastTime > refreshRate) {
					RequestBannerAd(false);
				}
			}
		}
	}

	public override void SetTestDeviceIDs (String[] deviceIDs)
	{
		//Not used
	}

	public override void CreateBannerView (string publisherId, string adSize, bool positionAtTop) {
		// Cleared first so that off Android the banner stays disabled; adSize is not passed to the
		// native side.
		bannerEnabled = false;
		if(UnityEngine.Application.platform == RuntimePlatform.Android){
			pluginClass.CallStatic("createBannerView", publisherId, positionAtTop);
			
			bannerEnabled = true;
			adVisible = false;
			bannerInvalid = false;
			lastTime = Time.realtimeSinceStartup;
			
		}
	}
	
	public override void RecreateBannerView() {
		if(UnityEngine.Application.platform == RuntimePlatform.Android){
			pluginClass.CallStatic("reCreateBannerView");
			bannerEnabled = true;
			adVisible = false;
			bannerInvalid = false;
			lastTime = Time.realtimeSinceStartup;
		}
	}

	public override int GetAdHeight()
	{
		int height = 90;
		if (UnityEngine.Application.platform != RuntimePlatform.Android || bannerInvalid) {
			return height;
		}

		String sizeString = pluginClass.CallStatic<String>("getAdSize");

		Vector2 size = Vector2.zero;
		// Expects "SIZE: w,h": "SIZE: 320,50" is longer than 9, becomes "320,50" after the
		// 6-character prefix, splits into two values and yields 50. Any other shape keeps the
		// default 90.
		if (sizeString.StartsWith("SIZE: ") && sizeString.Length > 9) {
			
			sizeString = sizeString.Substring(6);
			string[] values = sizeString.Split(new Char[]{','});
			if (values.Length == 2) {
				try {
					size.x = Convert.ToInt32(values[0]);
					size.y = Convert.ToInt32(values[1]);
				}
				catch(Exception){
					Debug.Log("Error with conversion:" + sizeString);
				}
				// If either conversion threw, size.y is still 0 here, so the returned height is 0.
				height = (int)size.y;
			}
		}
		
		return height;
	}
	

	public override void RequestBannerAd (bool isTesting, String extras = null) {
		if(UnityEngine.Application.platform == RuntimePlatform.Android && bannerEnabled && !bannerInvalid){
			didRequestAd = true;
			lastTime = Time.realtimeSinceStartup;
			lastBannerRequestFailed = false;
			// lastTime and didRequestAd are updated even in landscape, where the banner is hidden
			// instead of requested.
			if(Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight){
				HideBannerView();
			}
			else{
				pluginClass.CallStatic("requestBannerAd", isTesting);
			}
		}
	}
	
	public override void SetCallbackHandlerName (String callbackHandlerName) {
		if(UnityEngine.Application.platform == RuntimePlatform.Android){
			pluginClass.CallStatic("setCallbackHandlerName", callbackHandlerName);
		}
	}
	
	public override void HideBannerView () {
		if(UnityEngine.Application.platform == RuntimePlatform.Android){
			pluginClass.CallStatic("hideBannerView");
			adVisible = false;
		}
	}
	
	public override void ShowBannerView () {
		if(bannerEnabled && UnityEngine.Application.platform == RuntimePlatform.Android){
			//No banners in landscape for Amazon right now
			if(Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight){
				HideBannerView();
			}
			else{
				if(!bannerInvalid){
					pluginClass.CallStatic("showBannerView");
					adVisible = true;
				}
			}
			// Both timestamps move whenever the banner is enabled on Android, even if it was
			// hidden for landscape or is invalid, which restarts the refresh interval in Update.
			lastTime = Time.realtimeSinceStartup;
			displayedTime = Time.realtimeSinceStartup;
		}
	}

	public void OnReceiveAd(String unusedMessage){
		// Callbacks arriving while the banner is disabled, e.g. after CreateBannerView off Android
		// or after disable(), raise no events.
		if(!bannerEnabled){
			return;
		}
		onRecieveAd();
	}

	public void OnFailedToReceiveAd(String message){
		if(!bannerEnabled){
			return;
		}		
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
	
	public override void RequestInterstitialAd(bool isTesting, string AdID){
		if(Application.platform != RuntimePlatform.Android)
			return;

		if(!didCallCreateInterstitial){
			// The current Unity activity is fetched and the native interstitial is created once
			// per instance with the ID of the first request; later IDs are not passed on.
			AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");		
			pluginClass.CallStatic("createInterstitialAd", activity, AdID);
			didCallCreateInterstitial = true;
		}

		interstitialEnabled = true;
		isInterstitialReady();
		didRequestInterstitial = true;
		lastInterstitialRequestTime = Time.realtimeSinceStartup;
	}
	
	public override bool isInterstitialReady(){
		if(Application.platform != RuntimePlatform.Android || !interstitialEnabled || !didCallCreateInterstitial)
			return false;

		if(Time.realtimeSinceStartup - lastTimeInterstitialDisplayed < minTimeBetweenInterstitials)
			return false;

		return pluginClass.CallStatic<bool>("isInterstitialReady");
	}
	
	public override bool showInterstitial(bool isTesting){
		if(Application.platform != RuntimePlatform.Android || !interstitialEnabled)
			return false;

		// Returns true once the call is issued; the isTesting flag is not forwarded.
		pluginClass.CallStatic("showInterstitialAd");
		return true;
	}
	
	public override bool didShowInterstitial(){
		if(Application.platform != RuntimePlatform.Android || !interstitialEnabled)
			return false;
		
		return pluginClass.GetStatic<bool>("DidShowInterstitial");
	}	
}	

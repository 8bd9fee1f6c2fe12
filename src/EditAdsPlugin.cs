/*
 * Stands in for an ad provider where no native plugin runs: it is created and handed to the ad
 * manager like the others, but banner and interstitial requests do nothing, interstitials are
 * never ready and the height is a fixed 90. OnAdLoaded and OnAdFailed drive the base class events
 * directly.
 */
using UnityEngine;
using System;
using ValraNix;

public class EditAdsPlugin : PBAdPlugin
{
	public const string pluginName = "com.valranix.editorAds";
	
	
	public EditAdsPlugin ()
	{
	}
	
	public static void CreatePlugin(GameObject adManagerObject)
	{
		GameObject adobject = new GameObject();
		EditAdsPlugin plugin = adobject.AddComponent<EditAdsPlugin>();
		
		if(adManagerObject != null)
		{
			adobject.transform.parent = adManagerObject.transform;
		}
		
		AdManager.AddPluginToList(plugin);
	}
	
	void Awake()
	{
		providerName = PBAdPlugin.PB_EditorAds;
		bannerAppID = PBProjectProperties.MoPubBannerID;
		interstitialAppID = PBProjectProperties.MoPubInterstitialID;
		
		gameObject.name = "_" + GetType().ToString();
		SetCallbackHandlerName(this.gameObject.name);
		DontDestroyOnLoad(this);
		
		lastTime = Time.realtimeSinceStartup;
		refreshRate = 60.0f;
	}
	
	void Update () {
	}

	public override void SetTestDeviceIDs (String[] deviceIDs)
	{
		//Not used
	}
	
	/// <summary>
	/// Leaves the banner disabled, so this plugin never counts as having an enabled banner.
	/// </summary>
	public override void CreateBannerView (string publisherId, string adSize, bool positionAtTop) {
		bannerEnabled = false;
	}
	
	public override void RecreateBannerView() {
	}
	
	public override int GetAdHeight()
	{
		int height = 90;
		return height;
	}	
	
	public override void RequestBannerAd (bool isTesting, String extras = null) {
	}
	
	public override void SetCallbackHandlerName (String callbackHandlerName) {
	}
	
	public override void HideBannerView () {
	}
	
	public override void ShowBannerView () {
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
	}
	
	public override bool isInterstitialReady(){
		return false;
	}
	
	public override bool showInterstitial(bool isTesting){
		return false;
	}
	
	public override bool didShowInterstitial(){
		return false;
	}

	public void OnInterstitialLoaded(){
	}
	public void OnInterstitialShown(){
	}
	
	public void OnAdLoaded(){
		didRequestAd = false;
		adLoaded = true;
		// Setting adLoaded with adHeight 0 is the condition under which the base checkAdHeight
		// measures again through GetAdHeight, which here gives 90.
		adHeight = 0;
		onRecieveAd();
	}
	
	public void OnAdFailed(){
		didRequestAd = false;
		adLoaded = false;
		// Hiding does nothing in this plugin; the failure still sets lastBannerRequestFailed and
		// raises FailedToReceiveAd through the base class.
		HideBannerView();
		onFailedToReceiveAd("MoPub Banner Failed to Load");
	}
}

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ValraNix;

//includes all plugins, handles requesting/showing of ads
//handles visibility/of ads as well.
public class AdManager : MonoBehaviour {
	public const string kADPluginList = "kADM_38";
	public const string kADPluginMinTimes = "kADM_39";
	public const string kAdMinBannerRefesh = "kADM_38b";
	public const string kAdMMinInterstitialTime = "kADM_39b";

	private const string DEFAULT_PLUGINLIST = "ADMOB,AMZN";
	private const string DEFAULT_PLUGINMINTIMES = "ADMOB,60,AMZN,60";
	private const int DEFAULT_MINBANNERREFRESH = 30;
	private const int DEFAULT_MININTERSTITIALTIME = 90;
	
	public const int REQUEST_TIME_OUT = 20;//how long will we wait for ad to be received
	public const int MIN_REREQUEST_TIME = 10; //how long will we wait for ad to be received after failure
	public const float REENABLE_CAMERA_DELAY = 1.75f; //how long will we wait before reenabling cameras after ad is dismissed
	//min length of time we want to keep a banner ad visible
	public static int MinBannerDisplayTime = 30; 
	//min length of time we will wait before trying to show an interstitial after they have already been shown
	public static int MinInterstitialTime = 60;

	public const bool TESTMODE = false;
	private static AdManager m_instance;
	private static GameObject m_gameObject;
	private bool adsEnabled = false;

	public static float lastInterstitialTime;// track the time until we try loading another interstitial again
	public static float InterstitialDelayAdjust = 0;//this number will be added to MinInterstitialTime - negative values simulate shorter MinInterstitialTimes
	private float initialRequestDelay;
	public static float adHeight;
	private List<PBAdPlugin> pbAdPlugins = new List<PBAdPlugin>();
	public static float timeForHideCamera;
	private static Camera hideAllCamera;
	public Color hideAllCameraBackgroundColor = Color.black;
	private LayerMask NGUICameraMask;
	private Dictionary<string, int> MinAdPluginInterstitialTime = new Dictionary<string, int>();
	public static bool Available;
	public static string AdPluginMinInterstitialTimeList;
	public static List<string> AdPluginOrderList;
	public static Transform getTransform(){
		return m_gameObject.transform;
	}

	public static void CreateAdManager(){
		if (m_instance != null) {
			Debug.Log("AdManager exists!");
			return;
		}
		m_gameObject = new GameObject("_AdManager");
		NGUITools.SetLayer(m_gameObject,LayerMask.NameToLayer("AdLayer"));
		m_gameObject.AddComponent<AdManager>();
		lastInterstitialTime = Time.realtimeSinceStartup-30f;
		Available = true;
		Debug.Log("AdManager created");
	}

	public static void AddPluginToList(PBAdPlugin plugin){
		if (m_instance == null) {
			Debug.LogError("AdManager not available yet!");
			return;
		}

		m_instance.pbAdPlugins.Add(plugin);
		//init it's lastTime to a long time ago
		plugin.lastTimeInterstitialDisplayed = plugin.lastTime = -1000;
	}

	public static void AdPluginOrderUpdated(){
		m_instance.adPluginOrderUpdated();
	}

	void Awake(){
		if(m_instance){
			Debug.Log("Already have instance - destroying "+gameObject.name);
			Destroy(gameObject);
			return;
		}

		adsEnabled = GameGlobal.hasAds;
		if (!adsEnabled) {
			this.enabled = false;
			return;
		}

		m_instance = this;

		DontDestroyOnLoad(this.gameObject);

		MinBannerDisplayTime = PlayerPrefs.GetInt(kAdMinBannerRefesh,DEFAULT_MINBANNERREFRESH);
		MinInterstitialTime = PlayerPrefs.GetInt(kAdMMinInterstitialTime,DEFAULT_MININTERSTITIALTIME);
		AdPluginMinInterstitialTimeList = PlayerPrefs.GetString (kADPluginMinTimes, DEFAULT_PLUGINMINTIMES);
		AdPluginOrderList = new List<string> (PlayerPrefs.GetString (kADPluginList, DEFAULT_PLUGINLIST).Split(','));

		adPluginOrderUpdated();

		if(pbAdPlugins.Count > 0){
			adHeight = pbAdPlugins[0].adHeight;
		}else{
			adHeight = 50;
		}
		
		if(adHeight == 0){
			if(Screen.dpi > 0)
				adHeight = (int)(.9f+50*Screen.dpi/160);
			else
				adHeight = 50;
		}
		
		if (PBProjectProperties.BannersEnabled) {
			m_gameObject.AddComponent<Camera> ();
			camera.cullingMask = 1 << m_gameObject.layer;
			camera.backgroundColor = Color.black;
			camera.clearFlags = CameraClearFlags.SolidColor;
			camera.depth = -2;
			camera.isOrthoGraphic = true;
			camera.orthographicSize = 33;
			PBInfo.onOrientationChanged += onOrientationChanged;
			onOrientationChanged ();
		}
	}

	void createBannerViews(){
		foreach(PBAdPlugin p in pbAdPlugins){
			if (!p.bannerEnabled) {
				p.CreateBannerView (p.bannerAppID, "SMART_BANNER", true);
				p.ReceivedAd += didRecieveAd;
				p.FailedToReceiveAd += didFailToRecieveAd;
			}
		}
		PBInfo.onOrientationChanged();
	}

	void Start(){
		if (GameGlobal.hasAds) {
			if(PBProjectProperties.BannersEnabled){
				createBannerViews();
			}
			initialRequestDelay = 0;
		} else if (camera != null) {
			camera.enabled = false;
			this.enabled = false;
			Destroy(camera);
			Available = false;
		}
	}


	void Update(){
		if (GameGlobal.hasAds) {
			if(timeForHideCamera > 0 && Time.realtimeSinceStartup - timeForHideCamera >= REENABLE_CAMERA_DELAY && hideAllCamera != null) {
				hideAllCamera.enabled = false;

				Camera uiCamera = PBInfo.GetMainUICamera ();
				if (uiCamera != null) {

					UICamera uic = uiCamera.GetComponent<UICamera>();
					if(uic != null)
					{
						uic.eventReceiverMask = m_instance.NGUICameraMask;

						Debug.Log("Reseting event mask");
					}else{
						Debug.Log("Cant find UICamera");
					}
				} else {
					Debug.LogWarning("Cant find MainUICamera!");
				}
				
				timeForHideCamera = 0;
			}

			if(PBProjectProperties.BannersEnabled){
				//This is first time, lets call ShowBannerAdPlugin
				if(initialRequestDelay > 0 && pbAdPlugins.Count > 0){
					initialRequestDelay-=Time.deltaTime;
					if(initialRequestDelay <= 0){
						pbAdPlugins[0].RequestBannerAd(false,null);
					}
				}
				foreach(PBAdPlugin p in pbAdPlugins){
					if(p.bannerEnabled && p.adVisible && p.adLoaded){
						p.checkAdHeight();
					}
				}
				fetchBannerAd();
			}
			fetchInterstitials();
		} else if(pbAdPlugins != null){
			foreach(PBAdPlugin p in pbAdPlugins){
				p.disable();
			}
			pbAdPlugins.Clear();
			pbAdPlugins = null;
			Available = false;
		}
	}

	void OnApplicationPause(bool paused) {
		if (!paused && GameGlobal.hasAds) {
			interstitialLastCheckTime = -1000;
			fetchBannerAdLastTime = -1000;
			foreach(PBAdPlugin p in pbAdPlugins){
				p.lastTime = -1000;
				p.lastInterstitialRequestTime = -1000;
			}
		}
	}
	#region BannerAd Delegates
	void didRecieveAd(){
		PBAdPlugin.currentAdPlugin.adLoaded = true;
		PBAdPlugin.currentAdPlugin.didRequestAd = false;
		PBAdPlugin.currentAdPlugin.lastBannerRequestFailed = false;
		PBAdPlugin.currentAdPlugin.lastTime = Time.realtimeSinceStartup;
		//get ad height once ad is recieved
		PBAdPlugin.currentAdPlugin.adHeight = 0;
		PBAdPlugin.currentAdPlugin.lastEventTime = Time.realtimeSinceStartup;
		PBAdPlugin.currentAdPlugin.lastEvent = "AdRecieved";
		//if this banner is visible, we will show it
		if(PBAdPlugin.currentAdPlugin.adVisible){
			PBAdPlugin.currentAdPlugin.ShowBannerView();
		}
	}
	
	void didFailToRecieveAd(string message){
		PBAdPlugin.currentAdPlugin.lastBannerRequestFailed = true;
		PBAdPlugin.currentAdPlugin.lastTime = Time.realtimeSinceStartup;
		PBAdPlugin.currentAdPlugin.didRequestAd = false;
		PBAdPlugin.currentAdPlugin.adLoaded = false;
		PBAdPlugin.currentAdPlugin.HideBannerView();
		PBAdPlugin.currentAdPlugin.lastEventTime = Time.realtimeSinceStartup;
		PBAdPlugin.currentAdPlugin.lastEvent = "Error: " + message;
	}
	#endregion

	float fetchBannerAdLastTime;
	void fetchBannerAd(){
		if(Time.realtimeSinceStartup - fetchBannerAdLastTime < 1){
			return;
		}
		fetchBannerAdLastTime = Time.realtimeSinceStartup;

		//Is an ad visible
		int visibleIndex = pbAdPlugins.FindIndex(p => (p.adVisible && !p.bannerInvalid));
		if (visibleIndex == -1) {
			//If there are no visible banners, we need to show the highest priority banner that is loaded
			int loadedIndex = pbAdPlugins.FindIndex(p => (p.adLoaded && !p.bannerInvalid));
			if(loadedIndex != -1){
				pbAdPlugins[loadedIndex].ShowBannerView();
				pbAdPlugins[loadedIndex].adVisible = true;
			}
			//Now request ads from ad plugins that returned null for visibility or loaded
			foreach(PBAdPlugin p in pbAdPlugins){
				if(p.bannerInvalid){
					p.RecreateBannerView();
				}
				else if(!p.adLoaded && !p.didRequestAd && !p.lastBannerRequestFailed){
					requestBannerAd(p);
				} 
			}
		}else{
			//Is there a need to do a host switch
			if(visibleIndex != 0 && Time.realtimeSinceStartup - pbAdPlugins[visibleIndex].lastTime > MinBannerDisplayTime){
				//Get the index of the first loaded banner, if any
				int loadedIndex = pbAdPlugins.FindIndex(p => p.adLoaded);
				if(loadedIndex != -1 && loadedIndex < visibleIndex){
					pbAdPlugins[loadedIndex].ShowBannerView();
					pbAdPlugins[visibleIndex].HideBannerView();
					pbAdPlugins[loadedIndex].lastTime = Time.realtimeSinceStartup;
					pbAdPlugins[visibleIndex].adVisible = false;
				}
			}
		}
		//No call any ads that need request retry
		foreach(PBAdPlugin p in pbAdPlugins){
			if(p.adLoaded && !p.bannerInvalid){
				continue;
			}else if((p.lastBannerRequestFailed && Time.realtimeSinceStartup - p.lastTime > MIN_REREQUEST_TIME) || Time.realtimeSinceStartup - p.lastTime > REQUEST_TIME_OUT){
				requestBannerAd(p);
			}
		}
	}
	
	void requestBannerAd(PBAdPlugin plugin){
		plugin.didRequestAd = true;
		plugin.lastBannerRequestFailed = false;
		plugin.lastTime = Time.realtimeSinceStartup;
		plugin.RequestBannerAd(false,null);
		
	}

	#region Interstitials
	float interstitialLastCheckTime;
	void fetchInterstitials(){
		if(Time.realtimeSinceStartup - interstitialLastCheckTime < 5){
			return;
		}
		interstitialLastCheckTime = Time.realtimeSinceStartup;
		int ready = 0;
		foreach(PBAdPlugin p in pbAdPlugins){
			if(p.isInterstitialReady()){
				ready++;
				if(ready >= pbAdPlugins.Count || ready >= 2){
					//done - enough loaded
					break;
				}
			} else if (!p.didRequestInterstitial || Time.realtimeSinceStartup - p.lastInterstitialRequestTime > MinInterstitialTime){
				//if the plugin hasn't requested an ad or it's been a while since it has and nothing has loaded, request an ad
				p.RequestInterstitialAd(false,p.interstitialAppID);
				break; //stop. We only request one ad at a time
			}
		}
	}

	public static void resetInterstitialTime(){
		lastInterstitialTime = -1000;
	}

	public static void HideCamerasForInterstitial(){
		if (hideAllCamera == null) {
			GameObject go = new GameObject();
			go.transform.parent = m_instance.transform;
			hideAllCamera = go.AddComponent<Camera>();
			hideAllCamera.backgroundColor = m_instance.hideAllCameraBackgroundColor;
			hideAllCamera.clearFlags = CameraClearFlags.Color;
			hideAllCamera.cullingMask = 0;
			DontDestroyOnLoad(go);
		}
		hideAllCamera.rect = new Rect(0, 0, 1, 1);
		
		float maxDepth = -255;
		foreach(Camera c in Camera.allCameras){
			if(c == hideAllCamera){
				continue;
			}
			if(c.depth > maxDepth)
				maxDepth = c.depth;
		}
		hideAllCamera.depth = maxDepth+5;

		if(PBInfo.MainUICamera == null){
			PBInfo.GetMainUICamera();
		}
		if(PBInfo.GetMainUICamera() != null){
			UICamera uic = PBInfo.MainUICamera.GetComponent<UICamera>();
			if(uic != null)
			{
				m_instance.NGUICameraMask = uic.eventReceiverMask;
				uic.eventReceiverMask = 0;
				
				Debug.Log("Storing UIC mask");
			}else{
				Debug.Log("No main UI camera found!");
			}
		}else{
			Debug.Log("Main UI Camera is null!");
		}
		hideAllCamera.enabled = true;

		timeForHideCamera = Time.realtimeSinceStartup;

	}

	public static bool showInterstitial(){
		if(m_instance != null && GameGlobal.hasAds){
			if(Time.realtimeSinceStartup-lastInterstitialTime > MinInterstitialTime + InterstitialDelayAdjust && m_instance.pbAdPlugins.Count > 0 ){
				for(int i = 0 ; i < m_instance.pbAdPlugins.Count ; i++){
					PBAdPlugin p = m_instance.pbAdPlugins[i];
					
					if(p.isInterstitialReady()){
						HideCamerasForInterstitial();
						p.showInterstitial(false);
						lastInterstitialTime = p.lastTimeInterstitialDisplayed = Time.realtimeSinceStartup;
						p.didRequestInterstitial = false;
						return true;
					}
				}
			}
		}
		return false;
	}
	
	public static bool isInterstitialAvailable(){
		if(m_instance != null && GameGlobal.hasAds){
			if(Time.realtimeSinceStartup-lastInterstitialTime > MinInterstitialTime + InterstitialDelayAdjust && m_instance.pbAdPlugins.Count > 0 ){
				int index = m_instance.pbAdPlugins.FindIndex(p => p.isInterstitialReady());
				if(index != -1){
					return true;
				}
			}
		}
		return false;
	}
	#endregion

	void adPluginOrderUpdated(){
		PlayerPrefs.SetInt(kAdMinBannerRefesh, MinBannerDisplayTime);
		PlayerPrefs.SetInt(kAdMMinInterstitialTime, MinInterstitialTime);

		List<string> allPluginNames = pbAdPlugins.Select (plugin => plugin.providerName).ToList ();
		List<string> nonOrderList = pbAdPlugins.Where (plugin => !AdPluginOrderList.Contains (plugin.providerName)).Select (plugin => plugin.providerName).ToList ();

		string[] orderList = AdPluginMinInterstitialTimeList.Split (',');
		for(int i = 0 ; i + 1 < orderList.Length ; i+=2){
			MinAdPluginInterstitialTime [orderList[i]] = int.Parse (orderList [i + 1]);
		}

		List<string> newOrderList = new List<string> ();
		bool alreadyCreated = false;

		foreach (string name in AdPluginOrderList) {
			if(allPluginNames.Contains(name)){
				newOrderList.Add(name);
			} else {
				newOrderList.Add(name);
				if(!PBAdPlugin.CreatePluginCalled(name)){
					newOrderList.Remove(name);
					MinAdPluginInterstitialTime.Remove(name);
				}else{
					//Like the order was changed around. Slight possibility that the new order is the same as old
					alreadyCreated = true;
				}
			}
		}

		if (!alreadyCreated && nonOrderList.Count == 0 && newOrderList.Count == pbAdPlugins.Count) {
			//if we had a plugin created that was not in this order list, it will end up in newOrderList - we check for that by comparing name by name. If the new order's name!= the order in plugins list
			//it means that you have plugins that were not created as well as plugins created in the list
			bool orderChanged = false;
			for (int i = 0; i < newOrderList.Count; i++) {
				if (newOrderList [i] != pbAdPlugins [i].providerName) {
					orderChanged = true;
					break;
				}
			}

			if (!orderChanged) {
				//Also make sure we don't initially need to update any min interstitial times
				foreach (string name in MinAdPluginInterstitialTime.Keys) {
					PBAdPlugin p = pbAdPlugins.FirstOrDefault (p2 => p2.providerName == name);
					if (p != null && p.minTimeBetweenInterstitials != MinAdPluginInterstitialTime [name]) {
						orderChanged = true;
						break;
					}
				}

				if (!orderChanged) {
					PlayerPrefs.Save ();
					return;
				}
			}
		}

		//We now have the up-to-date sorted order for plugins we have created
		List<PBAdPlugin> newPluginsList = newOrderList.Select (name => pbAdPlugins.FirstOrDefault (p => p.providerName == name)).ToList();

		foreach (string name in nonOrderList) {
			PBAdPlugin plugin = pbAdPlugins.Where(p => p.providerName == name).FirstOrDefault();
			if(plugin != null){
				plugin.disable();
				Destroy(plugin.gameObject);
			}
		}
		pbAdPlugins.Clear ();
		pbAdPlugins = newPluginsList;
		string orderListString = string.Join (",", newOrderList.ToArray ());
		string minTimesString = string.Empty;
		foreach (string name in MinAdPluginInterstitialTime.Keys) {
			minTimesString +=  name + "," + MinAdPluginInterstitialTime [name] + ",";

			//set min interstial timing in plugin
			PBAdPlugin plugin = pbAdPlugins.FirstOrDefault (p => p.providerName == name);
			if (plugin != null) {
				plugin.minTimeBetweenInterstitials = MinAdPluginInterstitialTime [name];
			}
		}
		if (minTimesString.Length > 0)
			minTimesString = minTimesString.Substring (0, minTimesString.Length - 1);

		PlayerPrefs.SetString (kADPluginList, orderListString);
		PlayerPrefs.SetString (kADPluginMinTimes, minTimesString);
		PlayerPrefs.Save ();

		if (PBProjectProperties.BannersEnabled) {
			createBannerViews ();
		}
	}

	//Handles orientation changes and main camera
	void onOrientationChanged(){
		bool orientationChanged = PBInfo.DidOrientationChange();

		if(GameGlobal.hasAds && PBProjectProperties.BannersEnabled){
			float adHeightFactor = 1;
			
			if(orientationChanged) {
				if(PBInfo.isLandscaped)
					adHeight = 50;
				else
					adHeight = 90;
				
				if(Screen.dpi != 0)
					adHeight *= Screen.dpi/160f;
				fetchBannerAdLastTime = Time.realtimeSinceStartup;
			}
			adHeightFactor = adHeight / Screen.height;
			Rect r = camera.rect;
			r.height = adHeightFactor;
			r.y = 1 - adHeightFactor;
			camera.rect = r;		
			
			Camera[] allCams = (UnityEngine.Object.FindObjectsOfType(typeof(Camera)) as Camera[]);
			foreach (Camera cam in allCams){
				PBInfo.adjustCameraForAdSpace(cam, true, LayerMask.NameToLayer("AdLayer"));
			}
			if(pbAdPlugins.Count > 0 && orientationChanged){
				foreach(PBAdPlugin p in pbAdPlugins){
					p.HideBannerView();	
					p.adHeight = (int)adHeight;
					p.bannerInvalid = true;
				}
			}
		}else if (adsEnabled) {
			camera.enabled = false;
			this.enabled = false;
			adsEnabled = false;
			if(pbAdPlugins != null){
				foreach(PBAdPlugin p in pbAdPlugins){
					p.disable();
				}
				pbAdPlugins.Clear ();
			}
			pbAdPlugins = null;
			Destroy (camera);
			Camera[] allCams = (UnityEngine.Object.FindObjectsOfType(typeof(Camera)) as Camera[]);
			foreach (Camera cam in allCams){
				Rect r = cam.rect;
				r.y = 0;
				r.height = 1;
				cam.rect = r;
			}
			PBInfo.onOrientationChanged -= onOrientationChanged;
		}
	}
}

using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;
#if UNITY_ANDROID
using GooglePlayGames;
#endif

//
// GameGlobal is used to manage the GameCenter Achievements and Leaderboard.
// This object is created by CreateGlobalGameObject on the first load of the game,
// but can be added as an instance also.  This object will persist from scene to scene.
//
public class GameGlobal : MonoBehaviour
{
	public const string LAST_PROMOTE_DATE		= "ggLastPromoteDate";
	public const string LAST_LOG_DATE			= "ggLastLogDate";
	public const string kMUSIC_DISABLED	        = "kMusicDisable";
	public const string kFX_DISABLED			= "kFXDisable";
	public const string kHAS_ADS				= "kRVS_768";

#if UNITY_IPHONE
	public const string gameCircleIconName		= "gp_controller_onBlack";
#else
	public const string gameCircleIconName		= "gp_controller_onWhite";
#endif

	public bool forceAppReview;
	public UIButton removeAdButton;
	public UIButton restorePurchaseButton;
	public EventDelegate onRestoreItem;
	public UIToggle audioToggleButton;
	public UIToggle musicToggleButton;
	// Replace with your Apple storekit purchases tokens
	public string removeAdToken;			// Remove Ad Token.  This token will only be used if this string is assigned.
	public string PBLeaderboardPrefix;
												// Replace with your Apple GameCenter leaderboard and achievement string IDs
	public string[] leaderboardIDs;
	public string[] achievementIDs;
												// Replace with your additional Apple storekit purchases tokens.  These are items beyond
												// the removeAd token.
	public string[] additionalPurchaseTokens;

												// Replace with your Google Play leaderboard and achievement string IDs
	public string ascLeaderboardIDs;		// Leaderboards IDs in sorted ascending order - lowest score is better
	public string[] gplayLeaderboards;
	public string[] gplayAchievements;

	public static string[] PBLeaderboardIDs;
	public static List<string> AscLeaderboardIDs;

	public static EventDelegate OnRestoreItem
	{
		get { return instance.onRestoreItem; }
	}

	// Leaderboards
	public static string[] LeaderboardIDs
	{
		get { if (instance != null) return instance.leaderboardIDs; return null; }
	}

	// Achievements
	public static string[] AchievementIDs
	{
		get { if (instance != null) return instance.achievementIDs; return null; }
	}

	// Google Play Services Leaderboards
	public static string[] GPlayLeaderboards
	{
		get { if (instance != null) return instance.gplayLeaderboards; return null; }
	}

	// Google Play Services Achievements
	public static string[] GPlayAchievements
	{
		get { if (instance != null) return instance.gplayAchievements; return null; }
	}

	public static string RemoveAdToken
	{
		get { if (instance != null) return instance.removeAdToken; return null; }
	}

	public static bool ForceAppReview
	{
		get { if (instance != null) return instance.forceAppReview; return false; }
		set { if (instance != null) instance.forceAppReview = value; }
	}

	public static bool hasAds;
	public static bool didPurchaseRemoveAds;

	public static string lastPromoteDate;
	public static bool firstRun;
	public static bool appReviewURLUpdated;
	public static bool isPlaying;

	
	private static GameObject		gameObjectGlobal;
	static private GameGlobal		instance;

	public static void EnableRemoveAdButton()
	{
		if (instance.removeAdButton != null && !instance.removeAdButton.gameObject.activeInHierarchy && hasAds)
		{
			instance.removeAdButton.gameObject.SetActive(true);
		}
	}

	// Only one can exist.  Call to create a global game object.
	public static void CreateGlobalGameObject(GameObject useObject = null)
	{
		if (gameObjectGlobal != null && useObject != null && gameObjectGlobal != useObject)
		{
			Debug.Log("Already have a global object!");
			return;
		}

		if (gameObjectGlobal == null)
		{
			// Turn off multi-touch
			Input.multiTouchEnabled = false;

			if (useObject != null){
				gameObjectGlobal = useObject;
			}
			else{
				gameObjectGlobal = new GameObject("GameObjectGlobal");
			}

			if (gameObjectGlobal.GetComponent<GameGlobal>() == null){
				
				gameObjectGlobal.AddComponent<GameGlobal>();
			}

			instance = gameObjectGlobal.GetComponent<GameGlobal>();

			gameObjectGlobal.AddComponent<PBInfo>().Initialize();
			
			PBInfo.onOrientationChanged += onOrientationChanged;
			
			if (instance.PBLeaderboardPrefix != null && instance.PBLeaderboardPrefix.Length > 0)
			{
				PBLeaderboardIDs = new string[instance.leaderboardIDs.Length + 1];
				for(int i = 0; i < instance.leaderboardIDs.Length; ++i)
				{
					string str = instance.leaderboardIDs[i];
					str = str.ToLower().Replace("[id]","");

					// Parse to last '.'
					if (str.Contains("."))
					{
						int index = str.LastIndexOf('.');
						if (index != -1){
							str = str.Substring(index + 1);
						}
					}

					PBLeaderboardIDs[i] = instance.PBLeaderboardPrefix + "." + str + ".PBGlobal";
				}

				char [] splits = { ',' };
				string[] ascLeaders = instance.ascLeaderboardIDs.Split(splits);

				if(ascLeaders.Length > 0)
				{

					AscLeaderboardIDs = new List<string> ();

					for (int i = 0; i < ascLeaders.Length; ++i)
					{
						AscLeaderboardIDs.Add(ascLeaders[i]);
					}

				}
			}
			else{
				
				PBLeaderboardIDs = null;
				AscLeaderboardIDs = null;
			}		

			for (int i = 0; i < instance.leaderboardIDs.Length; ++i)
			{
				string str = instance.leaderboardIDs[i];
				str = replaceID(str);
				instance.leaderboardIDs[i] = str;
			}
			
			for (int i = 0; i < instance.achievementIDs.Length; ++i)
			{
				string str = instance.achievementIDs[i];
				str = replaceID(str);
				instance.achievementIDs[i] = str;
			}
						
			if (PlayerPrefs.GetInt(kHAS_ADS, 0) == 1 || !PBProjectProperties.HasAds)
			{
				hasAds = false;
				removeAds(!PBProjectProperties.HasAds);
			}
			else
			{
				hasAds = PBProjectProperties.HasAds;
				// Ads
				if (hasAds == true){
					AdManager.CreateAdManager();
				}
				
			}
			// In-App-Purchasing
			if (PurchaseManager.instance == null){
				
				if ((RemoveAdToken != null && RemoveAdToken.Length > 0) ||
					(instance.additionalPurchaseTokens != null && instance.additionalPurchaseTokens.Length > 0)){
					try{
						PurchaseManager.CreatePurchaseManager(gameObjectGlobal);
					}
					catch (Exception e){
						Debug.Log("Exception: " + e.Message);
					}
				}
			}
			
			// GameCenter
			GameCenterManager.CreateGameCenterManager();
		}
		
		DontDestroyOnLoad(gameObjectGlobal);
	}
	
	// Check to see if there is a Global Object to use in Awake.  If not create one.
	void Awake()
	{
		if (gameObjectGlobal == null){ 
			CreateGlobalGameObject(gameObject);
		}

		// Replace ID with App Bundle ID
		removeAdToken = replaceID(removeAdToken);

		if(PlayerPrefs.GetInt(kHAS_ADS, 0) != 1 && PBProjectProperties.HasAds)
		{
			hasAds = true;
		}
	}

	public static string replaceID(string source, string bundleID = null)
	{
		string retValue = source;

		if (source == null || source.Length == 0)
			return retValue;

		if (source.Contains("[id]")){
			retValue = source.Replace("[id]", (bundleID == null ? PBProjectProperties.AppBundleID + "." : bundleID + "."));
		}
		else if (source.Contains("[ID]")){
			retValue = source.Replace("[ID]", (bundleID == null ? PBProjectProperties.AppBundleID+ "." : bundleID + "."));
		}

		return retValue;
	}

	public static void onOrientationChanged()
	{
		if (hasAds && PBProjectProperties.BannersEnabled)
		{
			Camera[] cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
			foreach (Camera cam in cameras)
			{
				PBInfo.adjustCameraForAdSpace(cam, true, LayerMask.NameToLayer("AdLayer"));
			}
		}
		else
		{
			Debug.Log("Reseting cameras!");
			Camera[] cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
			foreach (Camera cam in cameras)
			{
				Rect rect = cam.rect;
				rect.y = 0;
				rect.height = 1;
				cam.rect = rect;
			}
		}

	}

	void OnLevelWasLoaded(int level) {
		if (PBInfo.onOrientationChanged != null){
			PBInfo.onOrientationChanged();
		}
	}


	void OnDestroy()
	{
		if (instance == this)
			PBInfo.onOrientationChanged -= onOrientationChanged;
	}

	public void OnAudioChange()
	{
		bool value = audioToggleButton.value;
		PlayerPrefs.SetInt(kFX_DISABLED, value ? 1 : 0);
		AudioManager.MuteAudio = !value;

		if (UICamera.IsPressed(audioToggleButton.gameObject) == true){

			AudioManager.PlaySFX(0, 0.25f);
		}

		PlayerPrefs.Save();
	}

	
	public void OnMusicChange()
	{
		bool value = musicToggleButton.value;
		PlayerPrefs.SetInt(kMUSIC_DISABLED, value ? 1 : 0);
		MusicManager.MuteAudio = !value;
		
		PlayerPrefs.Save();
	}

	void Start()
	{
		GameObject[] debugObjects = GameObject.FindGameObjectsWithTag("Debug");
		
		// Turn off debug objects
		foreach (GameObject go in debugObjects)
		{
			if (go != null){
				go.SetActive(false);
			}
		}

		NGUITools.soundVolume = 0.5f;

		NGUITools.soundVolume = 1f;

		bool isDisabled = PlayerPrefs.GetInt(kFX_DISABLED, 1) == 1;
		if (audioToggleButton != null){
			audioToggleButton.value = isDisabled;
		}
		
		AudioManager.MuteAudio = !isDisabled;

		isDisabled = PlayerPrefs.GetInt(kMUSIC_DISABLED, 1) == 1;
		if (musicToggleButton != null){
			musicToggleButton.value = isDisabled;
		}
		
		MusicManager.MuteAudio = !isDisabled;

		if (removeAdButton != null && !PBProjectProperties.HasAds){
			removeAdButton.gameObject.SetActive(false);
		}


		string lastDate = PlayerPrefs.GetString(LAST_LOG_DATE, string.Empty);
		// Calculate today's date
		string todays = GetTodaysDate();

		if (todays != lastDate)
		{

			PlayerPrefs.Save();
		}

	}


	public static void IncrementEvent(string eventName, string keyName)
	{
		PBInfo.LogEvent(keyName);
	}
	
	// LogEvent helper function; only the event name is passed
	// to analytics
	public static void LogEvent(string eventName, string description = "")
	{
		PBInfo.LogEvent(eventName);

	}

	void Update()
	{
		if (hasAds && didPurchaseRemoveAds)
		{
			removeAds(false);
			didPurchaseRemoveAds = false;

		}

	}

	public static void RemoveAdTapped()
	{
		instance.removeAdTapped();
	}

	public void removeAdTapped()
	{
		PurchaseManager.PurchaseItem(removeAdToken, 1, purchaseComplete);
	}
	
	public void restorePurchaseTapped()
	{
		PBInfo.LogEvent("Attempting Restore");
		PurchaseManager.RestorePurchases();
	}

	
	public void clearAdPurchaseTapped()
	{
	}

	
	private void purchaseComplete(string token, int quantity, object receipt, bool success)
	{
		if (!success && (!PurchaseManager.isUsingUniBill) && (receipt != null) && (receipt.ToString() == "Already Entitled"))
		{

			success = true;
			token = removeAdToken;
		}
			
		if (success == true){

			// Remove the ads if you want.
			removeAds();
			
			// Tell analytics the purchase was completed.
			PBInfo.LogEvent("PurchaseComplete");
		}
		else{
			PBInfo.LogEvent("PurchaseFailed");
		}
	}
	
	public void showFacebookPage()
	{								
		Application.OpenURL(PBProjectProperties.FacebookPageURL);
	}
	
	
	public void shareOnFacebookTapped()
	{
		SocialManager.ShareURL(@"Check out this fun game I've been playing.", PBProjectProperties.AppURL, true);
	}
	
	public static bool RestoreRemoveAdToken(string restoreToken)
	{
		if (restoreToken == RemoveAdToken)
		{
			removeAds(false);
			return true;
		}

		return false;
	}


	private static void removeAds(bool dontSave = false)
	{
		hasAds = false;

		if (instance.removeAdButton != null)
			instance.removeAdButton.gameObject.SetActive(false);
		if(instance.restorePurchaseButton != null)
			instance.restorePurchaseButton.gameObject.SetActive(false);

		PBInfo.onOrientationChanged();

		// So the ad won't be shown next time the game is played.
		if (!dontSave)
		{
			PlayerPrefs.SetInt(kHAS_ADS, 1);
			PlayerPrefs.Save();
		}
	}

	// Add the following to base game and developer games button callbacks
	public void ShowAllAppsTapped()
	{
		PBInfo.LogEvent("ShowAllAppsTapped");
		Application.OpenURL(PBProjectProperties.AllAppsLink);

	}

	public void GameCenterTapped()
	{
		GameCenterManager.ShowLeaderboardUI();
	}

	public void ShowAchievementsTapped()
	{
		GameCenterManager.ShowAchievementUI();
	}

	public void getAchievementTapped()
	{
	}

	public static string GetTodaysDate()
	{
		string todaysDate = System.DateTime.Now.ToString("yyyy-MM-dd");
		return todaysDate;
	}
	
	public static bool CheckForUpgrade()
	{		
		if (!hasAds){
			return true;
		}
		
		GUIAlertDialog.ShowAlertDialog("Upgrade App?", "This option is only available in the full version of this App.", "Maybe Later", "Upgrade Now", performUpgrade);
		
		return false;
	}
	
	public static void performUpgrade(int result)
	{
		// Force upgrade was pressed
		if (result == 1){
			
			PBInfo.LogEvent("ForceUpgrade");
			
			GameGlobal.RemoveAdTapped();
		}
	}
	

}

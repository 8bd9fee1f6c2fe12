using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

#if UNITY_IPHONE
using Prime31;
#else
using ExitGames.Client.GUI;
#endif
								
public class PBInfo : MonoBehaviour
{
    public const string GAME_START = "GameStart";
    public const string GAME_OVER = "LevelOver";
    public const string LEVEL_START = "LevelStart";
    public const string LEVEL_SUCCESS = "LevelSuccess";
    public const string LEVEL_FAIL = "LevelFail";
    public const string SHARE_SUCCESS = "ShareSuccess";
    public const string PURCHASE_ATTEMPT = "PurchaseAttempt";
    public const string PURCHASE_FAIL = "PurchaseFail";
    public const string PURCHASE_SUCCESS = "PurchaseSuccess";
    public const string MORE_APPS = "MoreAppsTapped";
    public const string TUTORIAL_STARTED = "TutorialStarted";
	public const string FINDME = "\n**********\n";

    public const string SCREENSHOT_DIRECTORY = "\\Screenshots\\"; 

    public static PBInfo Instance { get; private set; }

	public static string AppVersion = "1.0.0";

    private static string AppReviewURL = "http://www.studio-site.example";

	public static string platformID = "and";

    const string kLastRunTime             = "PBTimeOnQuit";
    const string kAppRunCount             = "PBAppRunCount";
    const string kPBUniqueID              = "PBuniqueID";
    const string kPBUserID                = "PBuserID";
    const string kPBAppID                 = "kPBAppID";
    public const string kAppReviewURL     = "PBappReviewURL";  
    const string kLastAppVersion          = "PBlastAppVersion";
    const string kDidReviewApp            = "PBdidReviewApp";
    const string kReviewAskCount          = "CFreviewAskCount";
    const string kLastNow                 = "PBlastNow";
    const string kPromotedAppID           = "PBPromotedAppID";
    const string kLastCheckedOtherApps    = "PBLastCheckOA";
    public const string kLastCheckedBanners    = "PBLCB";

    public static string PBID;
    public static string platformString;
    
    float lastResumeTime;
    float appRunTime;
    float lastSleepTime;
    bool alreadyLogged;
    public static string pbUniqueID;
    string osVersion;
    float lastRunTime;
    float timeTillTick;
    float timeTickValue;
    
    static bool didReviewApp;
    
    private int reviewAskCount;
    private bool alreadyAskedForReview;
    
    public int runCount {get; private set;}
    public string pbUserID {get; private set;}
    public string pbAppID {get; private set;}
    
    public static string appVersion;   
    public static string appReviewURL;
        
    public static bool isiPhone;
    public static bool isiPad; 
    public static bool isRetina;
    public static bool isRetina4;
    public static bool isiOS; 
    
    public static bool reviewAppOk;
    public static int promotedAppID;
    
    public static float awaySeconds;
    
    public static Camera MainUICamera;
    public static ScreenOrientation lastOrientation;
    
    public static float pixelDensity;
    
    public static bool isNewVersion;
    public static float timeShift;
    
    public string _appVersion;
    
    public static bool isLandscaped;

    public static string bundleID;
    public static string appInfoPath;
    const string AppInfoFileName = "/appInfoList.txt";
    public static List<string> appList;
    
    
    public static GameObject otherAppPanelPrefab { get; private set; }
    public GameObject otherAppPanel { get; private set; }
    
    public const string utilPluginName = "com.valranix.unity.PBAndroidUtils";
    
    public static OnOrientationChanged onOrientationChanged;
    
    public static Action onMainCameraResize;
    
    public static OnResumeAfterPause onResumeAfterPause;

    private static float lastAspect = -1f;
    private static Vector2 lastCameraSize = Vector2.one * -1f;

    public static int awayTime;

    private static string lastString = string.Empty;
    
	public void Initialize()
    {
        if(isInitialized)
            return;
        
        isInitialized = true;
		
        Instance = this;

        bundleID = PBProjectProperties.AppBundleID;
		bundleID = GetPackageName(); //android

        AppVersion = PBProjectProperties.BundleVersion; //android

        appVersion = AppVersion;
        appReviewURL = PlayerPrefs.GetString(kAppReviewURL, AppReviewURL);
        
        appRunTime = 0;
        lastResumeTime = 0;
        
        lastRunTime = PlayerPrefs.GetFloat(kLastRunTime, 0);
        
        timeTickValue = 300;
        timeTillTick = timeTickValue;
        
        if(appVersion == string.Empty)
            appVersion = "0.0.0";
        
        pbUniqueID = PlayerPrefs.GetString(kPBUniqueID, string.Empty);
        
        if(pbUniqueID == string.Empty)
        {
            pbUniqueID = SafeString(CreateUniqueID());
            PlayerPrefs.SetString(kPBUniqueID, pbUniqueID);
        }
        
        pbUserID = PlayerPrefs.GetString(kPBUserID, "0");
        PBID = pbUserID;
        
        pbAppID = PlayerPrefs.GetString(kPBAppID, "0");
        
        timeShift = 0f;
        
        appInfoPath = Application.persistentDataPath + "/appInfo";

        Debug.Log("Player: " + Application.platform);
        
        osVersion = GetOSVersion();
        
        platformString = SystemInfo.deviceModel;

		didReviewApp = PlayerPrefs.GetInt(kDidReviewApp, 0) == 1;
		reviewAskCount = PlayerPrefs.GetInt(kReviewAskCount, 0);

        reviewAppOk = true;
        
        string lastAppVersion = PlayerPrefs.GetString(kLastAppVersion, string.Empty);
        
        if(lastAppVersion != appVersion && lastAppVersion != string.Empty)
        {
            PlayerPrefs.SetString(kLastAppVersion, appVersion);
            isNewVersion = true;
            didReviewApp = false;
            reviewAskCount = 0;
            PlayerPrefs.SetInt(kReviewAskCount, 0);
            PlayerPrefs.SetInt(kDidReviewApp, 0);
        }
            
        if(lastAppVersion.Length == 0)
        {
            PlayerPrefs.SetString(kLastAppVersion, appVersion);
            GameGlobal.firstRun = true;
        }
        
        appVersion = SafeString(appVersion);
        platformString = SafeString(platformString);
        osVersion = SafeString(osVersion);

        UpdateRunCount();

        checkClock();
        
        string installer = GetInstallerString(PBProjectProperties.AppBundleID);
        if(installer != null && installer.Contains("android"))
        {
            UseGooglePlay = true;
            appReviewURL = "market://details?id=" + PBProjectProperties.AppBundleID;
        }
        else
        {
            UseGooglePlay = false;
            appReviewURL = "amzn://apps/android?p=" + PBProjectProperties.AppBundleID;
        }

		UseGooglePlay = true;
		appReviewURL = "market://details?id=" + PBProjectProperties.AppBundleID; 

        lastOrientation = Screen.orientation;
        
        PlayerPrefs.Save();
        GetMainUICamera();
	}
    
    
    // ***** Android Extra Methods needed for packageName, installer packageName
    public static bool UseGooglePlay = false;
    static AndroidJavaClass pluginClass = null;

    public static string GetPackageName()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return null;
        }
        
        pluginClass = new AndroidJavaClass(utilPluginName);
        
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        if(!installMethodDidInit)
        {
            // calling our init method just one time at first is enough... can call it every time, but its redundant...
            pluginClass.CallStatic("PBInitAndroidUtils", jo, gaTesting);
            installMethodDidInit = true;
        }
        
        string result = pluginClass.CallStatic<string>("PBgetPackageName", jo);
        
        return result;
    }
    
    public static string GetInstallerString(string bundleID)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return null;
        }
        
        if(!installMethodDidInit)
        {
            initAndroidUtils(gaTesting);
        }

        string result = pluginClass.CallStatic<string>("PBgetInstallerString", bundleID);
        return result;
    }
    
    public static void ShareScreenShot(string path, string extraText, string emailSubject, bool forceFacebook)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        
        if (!installMethodDidInit)
        {
            initAndroidUtils(gaTesting);
        }
        
        pluginClass.CallStatic("PBshareScreenShot", path, extraText, emailSubject, forceFacebook);
    }

    static bool installMethodDidInit = false;
    private static void initAndroidUtils(bool isTesting = false)
    {
        pluginClass = new AndroidJavaClass(utilPluginName);
        AndroidJavaClass jc1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo1 = jc1.GetStatic<AndroidJavaObject>("currentActivity");
        pluginClass.CallStatic("PBInitAndroidUtils", jo1, isTesting); // calling our init method just one time at first is enough... can call it every time, but its redundant...
        installMethodDidInit = true;
        gaTesting = isTesting;
    }
    
    
    // ************************** GA TRACKER **************************** //
    public static void ReportEvent(string trackerID, string categoryID, string actionID, string labelID = "", long value = 0)
    {
        if (Application.platform != RuntimePlatform.Android ||  trackerID == null || trackerID.Length == 0)
        {
            return;
        }
        
        if(!installMethodDidInit)
        {
            initAndroidUtils(gaTesting);
        }
        
        pluginClass.CallStatic("reportEventToTracker", trackerID, categoryID, actionID, labelID, value);
    }
    
    static bool gaTesting = false;
    
    public static void ReportScreen(string trackerID, string screenName)
    {
        if (Application.platform != RuntimePlatform.Android || trackerID == null || trackerID.Length == 0)
        {
            return;
        }
        
        if(!installMethodDidInit)
        {
            initAndroidUtils(gaTesting);
        }
        
        pluginClass.CallStatic("reportToTracker", trackerID, screenName);
    }

  
    // return the correct main camera for showing 2d UI items...
    public static Camera GetMainUICamera()
    {
        if(MainUICamera == null)
        {
			if(UICamera.list.size>0)
			{
				MainUICamera = UICamera.list[0].camera;
			}
			else
			{
				MainUICamera = null;
			}
        }
        
        return MainUICamera;
    }
    
    void checkClock()
    {
        string checkDateString = PlayerPrefs.GetString(kLastNow, string.Empty);
        
        timeShift = 0f;
        awayTime = 0;

        try
        {
            System.DateTime nowTime = System.DateTime.Now;
                
            long nowBinaryDate = (nowTime.ToFileTimeUtc()/10000000);
            long thenBinaryDate = System.Convert.ToInt64(checkDateString);
            
            Debug.Log("Now: " + nowBinaryDate);
            Debug.Log("Then: " + thenBinaryDate);

            if (nowBinaryDate < thenBinaryDate)
            {
                // clock threat?
                timeShift = (int)(thenBinaryDate - nowBinaryDate);
            }
            else
            {
                awayTime = (int)(nowBinaryDate - thenBinaryDate);
                
                Debug.Log("Been away for " + awayTime + " seconds...");
            }
        }
        catch(Exception ex)
        {
        	Debug.Log("Unable to convert Then time: " + ex.Message);
        }
        
        if(timeShift > 0)
        {
            Debug.Log("Clock error!!!");
            GameGlobal.LogEvent("Clock Error", "Time: " + timeShift.ToString("N0"));
        }
    }
   
    
    void OnApplicationPause (bool paused)
    {
        if(paused)
        {
            Debug.Log("Sleeping...");
            
            appRunTime += Time.realtimeSinceStartup - lastResumeTime;
            
            // calculate the time? it is possible the device time will change, but hopefully not or as a backup...
            string curTime = ((System.DateTime.Now.ToFileTimeUtc()/10000000)).ToString();
            
            PlayerPrefs.SetFloat(kLastRunTime, appRunTime);
            PlayerPrefs.SetString(kLastNow, curTime);
            PlayerPrefs.Save();
                
            lastSleepTime = Time.realtimeSinceStartup;
        }
        else
        {
            lastResumeTime = Time.realtimeSinceStartup;
            awaySeconds = lastResumeTime - lastSleepTime;

            // check the clock for time
            checkClock();
            
            if(onOrientationChanged != null)
            {
                onOrientationChanged();
                lastOrientation = Screen.orientation;
            }
            
            if(awaySeconds > (60 * 15))
            {
                alreadyLogged = false;
                
                // update our serverState
                UpdateRunCount();
                
                PlayerPrefs.Save();
                
                if(onResumeAfterPause != null)
                    onResumeAfterPause();
            }
            
            Debug.Log("Awake...");
        }
    }
    
    public static string CurrentFileTimeUTC(int offset = 0)
    {
        return ((System.DateTime.Now.ToFileTimeUtc()/10000000) + offset).ToString();
    }
    
    public static int secondsSinceFileTimeUTC(string thenStr)
    {
        try
        {
            System.DateTime nowTime = System.DateTime.Now;
            long nowSeconds = nowTime.ToFileTimeUtc()/10000000;
            
            if(thenStr != null && thenStr.Length > 0)
            {
                long thenSeconds = System.Convert.ToInt64(thenStr);
                return (int)(nowSeconds - thenSeconds);
            }
            
            return 0;
        }
        catch(Exception ex)
        {
            Debug.Log("unable to convert time: " + thenStr + ex.Message);
        }
        
        return -1;
    }
    
    void UpdateRunCount()
    {
        runCount = PlayerPrefs.GetInt("appRunCount", 0);
        runCount++;
        PlayerPrefs.SetInt("appRunCount", runCount);
        
        if(!alreadyLogged)
        {
            alreadyLogged = true;
            SendLogInfo();
        }
    }
    
    void Update()
    {
        if(MainUICamera == null && UICamera.list.size>0)
            MainUICamera = UICamera.list[0].camera;

        timeTillTick -= Time.deltaTime;
        
        if(timeTillTick <= 0)
        {
            timeTillTick = timeTickValue;
            
            appRunTime += Time.realtimeSinceStartup - lastResumeTime;
            PlayerPrefs.SetFloat(kLastRunTime, appRunTime);
            PlayerPrefs.Save();
            
            lastResumeTime = Time.realtimeSinceStartup;
        }
        
        if(isLandscaped != (Screen.width > Screen.height))
        {
            // orientation change... we double check with DidOrientationChange in WinSizeEvent since Android monitors screen size as well as Screen.orientation...
            isLandscaped = (Screen.width > Screen.height);
            
            if(onOrientationChanged != null)
            {
                onOrientationChanged();
                lastOrientation = Screen.orientation;
            }
        }
        
        if(Camera.main != null && onMainCameraResize != null)
        {
            if(lastAspect != Camera.main.aspect || lastCameraSize.x != Camera.main.pixelWidth || lastCameraSize.y != Camera.main.pixelHeight)
            {
                lastAspect = Camera.main.aspect;
                lastCameraSize = new Vector2(Camera.main.pixelWidth, Camera.main.pixelHeight);
                onMainCameraResize();
            }
        }
        
        if(GameGlobal.ForceAppReview || (!didReviewApp && !alreadyAskedForReview && reviewAppOk && reviewAskCount < 4 && this.runCount > 4  && (this.runCount % 3) == 0))
        {
            reviewAskCount++;
            ShowAppReviewDialog();
            alreadyAskedForReview = true;
            GameGlobal.ForceAppReview = false;
        }
    }
    
    private void ShowAppReviewDialog()
    {
        Debug.Log("Show app review");
        AlertBoxDialog.ShowAlertBox(PBConstants.reviewTitle, PBConstants.reviewCaption, PBConstants.reviewLater, PBConstants.reviewNow, handleReviewDialog);
        
        PlayerPrefs.SetInt(kReviewAskCount, reviewAskCount);
    }
    
    private void handleReviewDialog(int result)
    {
        Debug.Log("Review result:" + result);
        if(result != 0)
        {
			if(UseGooglePlay)
			{
				appReviewURL = "market://details?id=" + PBProjectProperties.AppBundleID;
			}
			else
			{
				appReviewURL = "amzn://apps/android?p=" + PBProjectProperties.AppBundleID;
			}

			Application.OpenURL(appReviewURL);
            ShowedReview();
        }
    }

    public static void ShowedReview()
    {
        didReviewApp = true;
        PlayerPrefs.SetInt(kDidReviewApp, 1);
    }
    
    void SendLogInfo()
    {
        string appVersionS = "a" + appVersion;

        string outString = pbUserID + ";" + pbUniqueID + ";YOUR_SERVER_KEY;" + platformString + ";" + osVersion + ";" + pbAppID + ";" + SafeString(appVersionS) + ";" + (int)lastRunTime;
        
        if(pbAppID == "0")
	        outString += (";;" + bundleID + ";" + PBProjectProperties.AppTitle);
        
        string encryptedString = BytesToHexString(XorStringWithKey(outString, "YOUR_XOR_KEY"));
        string outURL = "http://service.example/pb_listener2.php?a=" + encryptedString;
        
        StartCoroutine(FetchFromURL(outURL, WWWLogResult));
    }
    
    public static string accessString(string platform = "ios")
    {
        string combined = Instance.pbUserID + ";" + Instance.pbAppID + ";" + platform + ";YOUR_SERVER_KEY";

        string encryptedString = BytesToHexString(XorStringWithKey(combined, "YOUR_XOR_KEY"));

        return encryptedString;
    }
    
    public static string LeaderboardReportURL(string leaderboardID, long score, bool sortDesc = false)
    {
        if(leaderboardID.Contains(".PBGlobal"))
        {
            leaderboardID = leaderboardID.Replace(".PBGlobal", string.Empty);
        }
        
        string combined = leaderboardID + ";" + Instance.pbAppID + ";YOUR_SERVER_KEY;" + platformID + ";" + Instance.pbUserID + ";" + score;
        if(sortDesc)
            combined += ";1";
        
        string encryptedString = BytesToHexString(XorStringWithKey(combined, "YOUR_XOR_KEY"));
        
        string outURL = "http://service.example/report_score_listener.php?a=" + encryptedString;
        
        return outURL;
    }
    
    public static string LeaderboardFetchRankURL(string leaderboardID, bool sortDesc = false)
    {
        // this changes the game_center leaderboards if they got saved in .PBGlobal a funky way to handle games released across versions...
        if(leaderboardID.Contains(".PBGlobal"))
        {
            leaderboardID = leaderboardID.Replace(".PBGlobal", string.Empty);
        }
        
        string combined = leaderboardID + ";" + Instance.pbUserID + ";YOUR_SERVER_KEY";
        if(sortDesc)
            combined += ";1";
        
        string encryptedString = BytesToHexString(XorStringWithKey(combined, "YOUR_XOR_KEY"));
        string outURL = "http://service.example/retrieve_score_listener.php?a=" + encryptedString;
        return outURL;
    }

    [System.Diagnostics.Conditional("UNITY_ANDROID")]
    public static void LogEvent(string eventName)
    {
        ReportScreen(PBProjectProperties.GATrackerID, eventName);
    }
    
    public void WWWLogResult(WWW result)
    {
        string resultString = result.text.Trim();
        LogResult(resultString);
    }
    
    private void LogResult(string result)
    {
        string[] responseStrings = result.Split(',');
        if(responseStrings.Length > 1)
        {
            if(responseStrings[0] != "1")
                return;

            pbUserID = responseStrings[1];
            PlayerPrefs.SetString(kPBUserID, pbUserID);
            PBID = pbUserID;
            
            if(pbAppID == "0")
            {
                if(responseStrings.Length > 4)
                {
                    pbAppID = responseStrings[4];
                    PlayerPrefs.SetString(kPBAppID, pbAppID);
                }
            }

            PlayerPrefs.Save();
        }
    }
    
    // generic function to take a string from a URL and parse it with the included function
    public static void GetStringFromURL(string url, Action<string> parseResult, string afterDate = "")
    {
        if(Instance.pbUserID.Length <= 1 || Instance.pbAppID == "0")
            return;
        
        Instance.StartCoroutine(Instance.FetchStringFromURL(url, parseResult, afterDate));
    }
    
    
    IEnumerator FetchStringFromURL(string url, Action<string> parseResult, string afterDate = "")
    {
        WWW www;
        if(afterDate != null && afterDate.Length > 0)
        {
            Debug.Log("Fetching only if newer than " + afterDate);
            
            Dictionary<string, string> ht = new Dictionary<string, string>();
            ht["If-Modified-Since"] = afterDate;
            www = new WWW(url, null, ht);
        }
        else
        {
            www = new WWW(url);
        }
        
        yield return www;

        if(www.error != null)
        {
            Debug.Log("Error trying to fetch from " + url);
            Debug.Log(string.Empty + www.error);
            
            if(parseResult != null)
                parseResult(string.Empty);
        }
        else
        {
            if(parseResult != null)
                parseResult(www.text.Trim());
        }
    }
    
    IEnumerator FetchFromURL(string url, Action<WWW> parseResult)
    {
        WWW www = new WWW(url);
        
        yield return www;

        parseResult(www);
    }
    
    public static int CompareOSVersion(string version)
    {
        // this function must have the same versions formats... add a 0? e.g. 5.1.0... and 5.1.1.1 matches and checks out that the uk... 
        
        if(!version.Contains("."))
            version += ".0";
        
        string osVersion = GetOSVersion();
        if(!osVersion.Contains("."))
            osVersion += ".0";
        
        System.Version sysVersion = new System.Version(osVersion);
        System.Version givenVersion = new System.Version(version); 
        
        return sysVersion.CompareTo(givenVersion);
    }
    
    public static string GetOSVersion()
    {
        // just in case the SystemInfo contains more junk... parse it out widdit.
        string osVersionString = SystemInfo.operatingSystem;
        
        int idx = osVersionString.IndexOfAny(new char[]{'0','1','2','3','4','5','6','7','8','9'});
        
        if(idx != -1)
        {
            osVersionString = osVersionString.Substring(idx);
        }
        
        idx = osVersionString.IndexOf(' ');
        
        if(idx != -1)
        {
            osVersionString = osVersionString.Substring(0, idx);
        }

        return osVersionString;
    }
   
    string CreateUniqueID()
    {
        string uniqueID = string.Empty;
        
        uniqueID = System.DateTime.Now.ToFileTimeUtc().ToString("X");
        if(uniqueID.Length > 8)
            uniqueID = uniqueID.Insert(8, "-");	
        
        uniqueID += ("-" + UnityEngine.Random.Range(0x111111,0xFFFFFF).ToString("X"));
        
        return uniqueID;
    }
    
    void OnApplicationQuit()
    {
        // calculate the time...
        string curTime = ((System.DateTime.Now.ToFileTimeUtc()/10000000)).ToString();
        
        // save our session time and wall-time
        appRunTime += Time.realtimeSinceStartup - lastResumeTime;
        
        PlayerPrefs.SetFloat(kLastRunTime, appRunTime);
        PlayerPrefs.SetString(kLastNow, curTime);
        
        PlayerPrefs.Save();        
    }
    
    // if we can't parse just return way off time so we will definitely be outside the 30 minute window...
    public static double minutesSinceDateString(string lastCheckDate)
    {
        DateTime parseResult;
        
        if(!DateTime.TryParse(lastCheckDate, out parseResult))
        {
            Debug.Log("Can't parse date, defaulting to min");
            parseResult = DateTime.MinValue;
        }
        
        double dt = DateTime.UtcNow.Subtract(parseResult.ToUniversalTime()).TotalMinutes;
        
        return dt;
    }
    
    public static string BytesToHexString(byte[] strIn) 
    {
        string sOutput = string.Empty;
        
        int len = strIn.Length;
        for (int i = 0; i < len; i++) 
        {
            byte b = strIn[i];
            sOutput += string.Format("{0:X2}", b);
        }
        
        return sOutput;
    }
    
    public static byte[] XorStringWithKey(string strIn, string strKey)
    {
        byte[] outBytes = new byte[strIn.Length];
        
        int keyLen = strKey.Length;
        int strLen = strIn.Length;
        int strIndex = 0;
        
        for(int c = 0; c < strLen; ++c)
        {
            char ch = strIn[c];
            char ch2 = strKey[strIndex];
            
            outBytes[c] = (byte)(ch ^ ch2);
            
            strIndex++;
            if (strIndex >= keyLen)
                strIndex = 0;
        }
        
        return outBytes;
    }
        
    public static string AlphaNumericOnly(string inStr)
    {
        string outStr = string.Empty;
        
        if(inStr.Length > 0)
        {
            for(int i = 0; i < inStr.Length; i++)
            {
                char ch = inStr[i];
                
                if((ch >= '0' && ch <= '9') ||
                   (ch >= 'a' && ch <= 'z') ||
                   (ch >= 'A' && ch <= 'Z'))
                {
                    outStr += ch;
                }
            }
        }
        
        return outStr;
    }
    
    // remove any whitespaces
    static string SafeString(string inStr)
    {
        if(inStr.Length > 0)
        {
            string outStr = inStr.Replace(";", "_");
            return outStr.Replace(" ", string.Empty);
        }
        
        return string.Empty;
    }
    
    public static void FixNGUITouch()
    {
    }
    
    public static bool WriteAllLines(string filePath, string[] strings, byte[] key = null)
    {
        bool didWrite = false;

        if(string.IsNullOrEmpty(filePath))
            return didWrite;

        string folder = System.IO.Path.GetDirectoryName(filePath); 
        if (!Directory.Exists(folder))        
            Directory.CreateDirectory(folder);

        try
        {
            if(key == null || key.Length == 0)
            {
                File.WriteAllLines(filePath, strings);
            }
            else
            {
                WriteAllLinesWithKey(filePath, strings, key);
            }
            didWrite = true;
        }
        catch(Exception ex)
        {
            Debug.Log("Unable to write file to : " + filePath);
            Debug.Log("Error: " + ex.Message);
        }

        return didWrite;
    }
    
    public static string[] ReadAllLines(string filePath, byte[] key = null)
    {
        string[] linesRead = null;
        
        if(filePath == null || filePath.Length == 0)
            return linesRead;
        
        if(!File.Exists(filePath))
			return linesRead;
        
        
        if(key == null || key.Length == 0)
        {
            linesRead = File.ReadAllLines(filePath);
        }
        else
        {
            linesRead = ReadAllLinesWithKey(filePath, key);
        }
        
        return linesRead;
    }
    
    static void WriteAllLinesWithKey(string filePath, string[] lines, byte[] key)
    {
        string joinTheLines = string.Join("\n", lines);
        
        joinTheLines += "\nkeyPhraseX,Dx34Sxfg5" + joinTheLines.Length.ToString();

        // calc checksum...
        uint checksum = 0x1234;
        
        for(int i = 0; i < joinTheLines.Length; i++)
        {
            checksum = checksum + (uint)joinTheLines[i];
        }

        byte[] outTotal = new byte[(joinTheLines.Length * 2) + 4];
        
        // insert our checksum at the beginning...
        Buffer.BlockCopy(joinTheLines.ToCharArray(), 0, outTotal, 4, outTotal.Length-4);
        Buffer.BlockCopy(BitConverter.GetBytes(checksum), 0, outTotal, 0, 4);

        int keyIndex = 0;
        
        // encrypt all the bytes with the key...
        for(int i = 0; i < outTotal.Length; i++)
        {
            outTotal[i] ^= key[keyIndex];
            keyIndex++;
            
            if(keyIndex >= key.Length)
                keyIndex = 0;
        }
        
        File.WriteAllBytes(filePath, outTotal);
    }
    
    static string[] ReadAllLinesWithKey(string filepath, byte[] key)
    {
        byte[] bytesRead = File.ReadAllBytes(filepath);
        
        if(bytesRead == null || bytesRead.Length == 0)
            return new string[0];
        
        // decrypt with key first...
        int keyIndex = 0;
        
        for(int i = 0; i < bytesRead.Length; i++)
        {
            bytesRead[i] ^= key[keyIndex];

            keyIndex++;
            
            if(keyIndex >= key.Length)
                keyIndex = 0;
        }
        
        char[] bytes = new char[(bytesRead.Length - 4) / 2];
        Buffer.BlockCopy(bytesRead, 4, bytes, 0, bytes.Length * 2);
        
        // calc checksum...
        uint checksum = 0x1234;
        
        for(int i = 0; i < bytes.Length; i++)
        {
            checksum = checksum + (uint)bytes[i];
        }
        
        if(checksum != BitConverter.ToUInt32(bytesRead, 0))
        {
            return new string[0];
        }
        
        // convert the string into splitter array...
        string total = new string(bytes);
        return total.Substring(0, total.LastIndexOf('\n')).Split('\n'); 
    }
    
    // SKIP LAYER IS FOR ADVERTISING... to shrink our ad to the stuff that matters...
    public static void adjustCameraForAdSpace(Camera camera, bool spaceOnTop, int skipLayer = -1)
    {
        if(skipLayer != -1)
        {
            if(camera.gameObject.layer == skipLayer)
                return;
        }
        
        if(camera.tag == "NoAdAdjust")
        {
            return;
        }
        
        float cameraHeight = 1.0f;

        float advertHeight = AdManager.adHeight;
        
        if(advertHeight <= 0)
            advertHeight = 50;
        
        cameraHeight = 1f - (advertHeight / Screen.height);
        
        Rect rect = camera.rect;
        rect.height = cameraHeight;
        
        if(!spaceOnTop)
            rect.y = 1.0f - cameraHeight;
        
        camera.rect = rect;
    }

    public static T[] ArrayFromString<T>(string data, char seperator, int forceLength, T defaultValue)
    {
        string[] split = data.Split(seperator);
        
        int arrayLength = split.Length;
        
        if(forceLength > 0)
        {
            arrayLength = forceLength;
        }

        T[] outArray = new T[arrayLength];
        
        for(int i = 0; i < arrayLength; i++)
        {
            if(forceLength > 0)
            {
                outArray[i] = defaultValue;
            }
            
            if(i < split.Length)
            {
                if(split[i].Length > 0 || typeof(T) == typeof(string))
                {
                    outArray[i] = (T)Convert.ChangeType(split[i], typeof(T));
                }
                else
                {
                    outArray[i] = (T)Convert.ChangeType(0, typeof(T));
                }
            }
        }

        return outArray;
    }
    
    public static T[] ArrayFromString<T>(string data, char seperator)
    {
        return ArrayFromString<T>(data, seperator, -1, (T)Convert.ChangeType(0, typeof(T)));
    }
    
    public static string StringFromArray<T>(T[] data, char seperator)
    {
        StringBuilder sb = new StringBuilder();
        
        foreach(T item in data)
        {
            sb.Append(item + string.Empty + seperator);
        }
        
        if(sb.Length > 0)
            sb.Remove(sb.Length - 1, 1);
        
        return sb.ToString();
    }
    
    public static string[] splitQuotedString(string source, char splitChar)
    {
        string[] quoteSplitStrings = source.Split('"');
        
        List<string> tempStrings = new List<string>();
        int i = -1;
        foreach(string sp in quoteSplitStrings)
        {
            i++;
            if(i % 2 == 0) // handle tuples
            {
                if(sp.Length == 0)
                    continue;
                
                string testSP = sp;
                if(sp.EndsWith(",") && i != quoteSplitStrings.Length - 1)
                {
                    if(sp.Length > 1)
                        testSP = sp.Substring(0, sp.Length-1);
                    else
                        continue;
                }
                
                if(testSP.StartsWith(","))
                {
                    // remove the beginning comma...
                    if(testSP.Length > 1)
                        testSP = testSP.Substring(1);
                    else if(i == quoteSplitStrings.Length - 1)
                        testSP = string.Empty;
                    else
                        continue;
                }
                
                if(testSP.Length > 0 || i == quoteSplitStrings.Length - 1)
                {
                    string[] items = testSP.Split(',');
                    
                    if(items.Length > 0)
                    {
                        foreach(string item in items)
                        {
                            tempStrings.Add(item);
                        }
                    }
                }

            }
            else
            {
                tempStrings.Add(sp);
            }
        }
        
        return tempStrings.ToArray();
    }
    
    public static float ClampOffset(float offset)
    {
        // force the uv offset within 0 and 1
        
        while(offset < 0)
            offset += 1;
        
        while(offset > 1)
            offset -= 1;
        
        return offset;
    }
    
    public static void Shuffle<T>(System.Collections.Generic.List<T> list)  
    {  
        for (int i = (list.Count - 1); i > 0; i--)
        {
            // Swap element "i" with a random earlier element it (or itself)
            int j = UnityEngine.Random.Range(0, i + 1);
            
            // Swap
            T tmp = list[j];
            list[j] = list[i];
            list[i] = tmp;
        }
    }
    
    public static void DestoryAllChildren(Transform parent)
    {
        if(parent != null)
        {
            foreach(Transform child in parent)
            {
                if(child != null && child.gameObject != null)
                {
                    if(child.childCount > 0)
                        DestoryAllChildren(child);
                    
                    Destroy(child.gameObject);
                }
            }
        }
    }
    
    public static int IndexOfChild(Transform parent, Transform child)
    {
        if(child.parent != parent)
            return -1;
        
        for(int i = 0; i < parent.childCount; i++)
        {
            if(parent.GetChild(i) == child)
                return i;
        }
        
        return -1;
    }
    
    public static bool ConvertStringToLong(string input, out long val)
    {
        try
        {
            val = Convert.ToInt64(input);
        }
        catch
        {
            val = 0;
            return false;
        }
        
        return true;
    }
    
    public static bool ConvertStringToInt(string input, out int val)
    {
        try
        {
            val = Convert.ToInt32(input);
        }
        catch
        {
            val = 0;
            return false;
        }
        
        return true;
    }
    
    private static bool isInitialized = false;

    [System.Diagnostics.Conditional("NOTPBRELEASE")]
    public static void Log(string debugText, bool showDuplicates = true)
    {
        if(!showDuplicates && debugText == lastString)
            return;

        lastString = debugText;
        Debug.Log(debugText);
    }
    
    public static void EnableRotationOnTablets(bool allDevices = false) //iOS and Android..
    {
        if(allDevices || (Screen.dpi > 0.0f && (Screen.width / Screen.dpi) > 3.7f))
        {
            // make them landscape capable propete...
            Debug.Log("Landscape enabled");
            Screen.autorotateToLandscapeLeft = true; //iOS really...
            Screen.autorotateToLandscapeRight = true;
        }
    }
    
    public static bool DidOrientationChange()
    {
        if(lastOrientation != Screen.orientation && lastOrientation != ScreenOrientation.Unknown && Screen.orientation != ScreenOrientation.Unknown)
        {
            if(lastOrientation == ScreenOrientation.Portrait || lastOrientation == ScreenOrientation.PortraitUpsideDown)
            {
                if(Screen.orientation != ScreenOrientation.Portrait && Screen.orientation != ScreenOrientation.PortraitUpsideDown)
                    return true;
            }
            else if(Screen.orientation != ScreenOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeRight)
                return true;
        }
        
        return false;
    }
    
    [System.Diagnostics.Conditional("UNITY_ANDROID")]
    public static void DisplayToastMessage(string message)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        
        if(!installMethodDidInit)
        {
            initAndroidUtils(false);
        }
        
        pluginClass.CallStatic("PBShowToast", message);
    }
}

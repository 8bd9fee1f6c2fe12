using UnityEngine;

namespace ValraNix{
public abstract class PBAdPlugin : MonoBehaviour
{
    public const string PB_AdMob = "ADMOB";
    public const string PB_AmazonAds = "AMZN";
    public const string PB_EditorAds = "EDITMODE";
	public const string PB_IADS = "IADS";

	public static PBAdPlugin currentAdPlugin = null;
	public event System.Action ReceivedAd = delegate {};
	public event System.Action<string> FailedToReceiveAd = delegate {};
	public event System.Action ShowingOverlay = delegate {};
	public event System.Action DismissedOverlay = delegate {};
	public event System.Action LeavingApplication = delegate {};
	
	public string providerName;
	
	public string bannerAppID;
	public string interstitialAppID;
	
	public string bannerAdSize;
	public bool bannerAdPosition;
	public int adHeight = 0;
	
	
	public bool adLoaded = false;
	public bool adVisible;
	public bool bannerEnabled = false;
	public bool interstitialEnabled = false;
	
	public bool lastBannerRequestFailed = false;
	
	         
	// used by things that refresh ads (Banners)
	public float lastTime = 0.0f;
	public bool didRequestAd = false;
	public float refreshRate = 0;
	
	// used by things that display interstitials.
	public float lastInterstitialRequestTime = 0.0f;
	public bool didRequestInterstitial = false;
	
	// used by banners to track if they're displayed or not
	public float displayedTime = 0.0f;
	
	public float lastEventTime = 0.0f;	// the last time an event came in
	public string lastEvent;			// the last event that came in
	
	protected bool wasTesting = false;
	public bool bannerInvalid = false;
	protected string callbackname;
	
	protected int actualHeight;
	
	// do not display interstitials within this time window (sec)
	public float minTimeBetweenInterstitials = 0.0f;
	public float lastTimeInterstitialDisplayed = 0.0f;
	
	
	public abstract void CreateBannerView (string publisherId, string adSize, bool positionAtTop);
	
	public abstract void RecreateBannerView();
	
	/* Provide the list of test device IDs.  The test device list is the only thing you can 
	 * modify on a banner after it is created. */
	public abstract void SetTestDeviceIDs (string[] deviceIDs);
	
	/* returns the adHeight based on the platform */
	public abstract int GetAdHeight();
	
	public abstract void RequestBannerAd (bool isTesting, string extras = null);
	
	// This tells the plugins where to relay events to
	public abstract void SetCallbackHandlerName (string callbackHandlerName);
	
	public abstract void HideBannerView ();
	
	public abstract void ShowBannerView ();
	

    /* Interstitials  */
    public abstract void RequestInterstitialAd(bool isTesting, string AdID);

    /* Returns true if an interstitial is ready */
    public abstract bool isInterstitialReady();

    /* Attempts to show an interstitials, returns false if it can't */
    public abstract bool showInterstitial(bool isTesting);
	
	public abstract bool didShowInterstitial();

    public static bool CreatePluginCalled(string pluginName)
    {
        switch (pluginName)
        {
            case PB_AdMob:
                AdMobPlugin.CreatePlugin(AdManager.getTransform().gameObject);
                break;
            case PB_AmazonAds:
                AmazonAdPlugin.CreatePlugin(AdManager.getTransform().gameObject);
                break;
            case PB_EditorAds:
                EditAdsPlugin.CreatePlugin(AdManager.getTransform().gameObject);
                break;
            default:
                Debug.LogWarning("Unknown plugin type: " + pluginName);
                return false;

        }
        return true;
    }

	public void onRecieveAd()
	{
		currentAdPlugin = this;
		
		lastBannerRequestFailed = false;
		if(ReceivedAd != null)
		{
			ReceivedAd();
		}
	}
	
	public void onFailedToReceiveAd(string message)
	{
		currentAdPlugin = this;
		
		lastBannerRequestFailed = true;

		if(FailedToReceiveAd != null)	
		{
			FailedToReceiveAd(message);
		}
	}

	public void onShowingOverlay()
	{
		currentAdPlugin = this;
		
		if(ShowingOverlay != null)
		{
			ShowingOverlay();
		}
	}

	public void onDismissedOverlay()
	{
		currentAdPlugin = this;
		
		if(DismissedOverlay != null)
		{
			DismissedOverlay();
		}
	}
	
	public void onLeavingApplication()
	{
		currentAdPlugin = this;
		
		if(LeavingApplication != null)
		{
			LeavingApplication();
		}
	}
	
	public void checkAdHeight()
	{
	    if(adLoaded && adHeight == 0)
	    {
	      actualHeight = GetAdHeight();
	      if(actualHeight > adHeight)
	      {
	        adHeight = actualHeight;
	      }
		  if(adHeight > AdManager.adHeight){
		  	AdManager.adHeight = actualHeight;
			PBInfo.onOrientationChanged();
		  }
	    }
	}
	
	public virtual void disable()
	{
		FailedToReceiveAd = null;
		ReceivedAd = null;
		ShowingOverlay = null;
		DismissedOverlay = null;
		LeavingApplication = null;
		
		adVisible = true;
		HideBannerView();
		
		adLoaded = false;
		bannerEnabled = false;
		interstitialEnabled = false;
		
		SetCallbackHandlerName("");
	}
	
}//end pb adplugin

}

/*
 * Holds per-project store, ad and build settings on one component and exposes them through static
 * properties backed by a single registered instance. Awake registers the first instance. Most
 * static getters read its fields directly, so Awake must have run before they are used. The link
 * properties pick Google Play or Amazon app store URLs from PBInfo.UseGooglePlay, the bundle ID
 * and the company name. AllPurchaseTokens builds the product token list once from the GameGlobal
 * component on the same object and caches it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class PBProjectProperties : MonoBehaviour {
	private const string UNIBILLFILE = "Assets/Plugins/unibill/resources/unibillInventory.json.txt";
	//
	public const string andriodAmazonAppIDDefault = "AMAZON_APP_ID_PLACEHOLDER";
	public const string androidAdMobIDDefault = "ADMOB_BANNER_ID_PLACEHOLDER";
	public const string androidAdMobID_InterstitialDefault = "ADMOB_INTERSTITIAL_ID_PLACEHOLDER";
	//
	public bool hasAds;
	public bool clearAdsPurchased;
	public bool clearPlayerPrefs;
	public bool cheatMode;
	public string appTitle;
	public string appBundleID;
	public string companyName;
	public bool useAmazonSandbox;
	/// <summary>
	/// HideInInspector keeps these fields public and serialized but out of the Inspector.
	/// </summary>
	[HideInInspector]
	public string iOSAmazonAppID;
	public string amazonAppID;
	public string androidAdMobBannerID;
	public string androidAdMobInterstitialID;
	[HideInInspector]
	public string iOSAdMobBannderID;
	[HideInInspector]
	public string iOSAdMobInterstitialID;
	[HideInInspector]
	public string moPubBannerID;
	[HideInInspector]
	public string moPubInterstitialID;
	public string bundleVersion;
	public int bundleVersionCode;
	public List<PBPurchaseItem> extraPurchaseItems;
	public string[] generalDefineSymbols;
	public string[] androidDefineSymbols;
	public string[] iosDefineSymbols;
	public string andGA_TrackerID;
	public string googlePlayPublicKey;
	public bool bannersEnabled = true;
	
	/// <summary>
	/// Filled on the first successful AllPurchaseTokens read; null means not yet built.
	/// </summary>
	private string[] allPurchaseTokens;
	private static PBProjectProperties instance;
	private string lastScriptDefines;
	private string lastScenePath;
	
	public static string BundleVersion
	{
		get
		{
			// Unlike the other getters, this one and GATrackerID return a default when no instance
			// is registered.
			if(instance != null)
				return instance.bundleVersion;
			return "1.0.0";
		}
	}
	
	public static string GATrackerID
	{
		get
		{
			if(instance != null)
				return instance.andGA_TrackerID;
			return string.Empty;
		}
	}
	
	public static string AllAppsLink
	{
		get
		{
			// Google Play gets one of two developer pages, chosen by a case-insensitive word match
			// on the company name; an empty name or other store gives an Amazon listing of all
			// apps for the bundle ID.
			if(PBInfo.UseGooglePlay && instance.companyName != null && instance.companyName.Length > 0)
			{
				if(instance.companyName.ToLower().Contains("purple"))
					return "https://play.google.com/store/apps/developer?id=Sample+Games+LLC";
				return "https://play.google.com/store/apps/developer?id=Demo+Apps+LLC";
			}
			return "http://www.amazon.com/gp/mas/dl/android?p=" + instance.appBundleID + "&showAll=1";
		}
	}
	
	public static string AppURL
	{
		get
		{
			string url = CompanyURL;
			// The store link depends only on PBInfo.UseGooglePlay and the bundle ID.
			if(PBInfo.UseGooglePlay)
				url = "http://play.google.com/store/apps/details?id=" + AppBundleID;
			else
				url = "http://www.amazon.com/gp/mas/dl/android?p=" + AppBundleID;
			return url;
		}
	}
	
	public static string AppTitle
	{
		get { return instance.appTitle; }
	}
	
	public static string AppBundleID
	{
		get { return instance.appBundleID; }
	}
	
	public static string CompanyURL
	{
		get
		{
			string url = "http://www.google.com";
			// A name that is empty or matches neither word keeps the search-page default.
			if(instance.companyName != null && instance.companyName.Length > 0)
			{
				if(instance.companyName.ToLower().Contains("purple"))
					url = "http://www.samplegames.example";
				else if(instance.companyName.ToLower().Contains("creator"))
					url = "http://www.demoapps.example";
			}
			return url;
		}
	}
	
	public static string CompanyName
	{
		// Removes every " LLC" occurrence, so "Foo LLC" becomes "Foo".
		get { return instance.companyName.Replace(" LLC", string.Empty); }
	}
	
	public static string FacebookPageURL
	{
		get
		{
			string url = "http://www.facebook.com/";
			if(instance.companyName != null && instance.companyName.Length > 0)
			{
				if(instance.companyName.ToLower().Contains("purple"))
					return url + "samplegames";
				if(instance.companyName.ToLower().Contains("creator"))
					return url + "demoapps";
			}
			return url;
		}
	}
	
	public static string AdMobBannerID
	{
		get { return instance.androidAdMobBannerID; }
	}
	
	public static string AmazonAppID
	{
		get { return instance.amazonAppID; }
	}
	
	public static string MoPubBannerID
	{
		get { return instance.moPubBannerID; }
	}
	
	public static string MoPubInterstitialID
	{
		get { return instance.moPubInterstitialID; }
	}
	
	public static string AdMobInterstitialID
	{
		get { return instance.androidAdMobInterstitialID; }
	}
	
	public static string[] AllPurchaseTokens
	{
		get
		{
			// Once built, the list is returned as is, so later edits to extraPurchaseItems or the
			// remove-ads token do not reach it.
			if(instance.allPurchaseTokens != null)
				return instance.allPurchaseTokens;
			
			GameGlobal global = instance.GetComponent<GameGlobal>();
			// Failures return null without caching, so the next read tries again.
			if(global == null)
			{
				Debug.LogWarning("Can't find attached GameGlobal component");
				return null;
			}
			if(global.removeAdToken == null || global.removeAdToken.Length == 0)
			{
				Debug.LogWarning("Can't find RemoveAd Token in GameGlobal component");
				return null;
			}
			
			// Slot 0 holds the remove-ads token and each extra item adds one slot: two extra items
			// give three tokens.
			int count = 1;
			if(instance.extraPurchaseItems != null && instance.extraPurchaseItems.Count > 0)
				count += instance.extraPurchaseItems.Count;
			
			string[] tokens = new string[count];
			tokens[0] = GameGlobal.replaceID(global.removeAdToken, null);
			if(count > 1)
			{
				for(int i = 1; i < count; i++)
				{
					tokens[i] = GameGlobal.replaceID(instance.extraPurchaseItems[i - 1].token, null);
					Debug.Log("add token: " + tokens[i]);
				}
			}
			instance.allPurchaseTokens = tokens;
			return tokens;
		}
	}
	
	public static bool HasAds
	{
		get { return instance.hasAds; }
	}
	
	public static bool BannersEnabled
	{
		get { return instance.bannersEnabled; }
	}
	
	public static bool CheatMode
	{
		get { return instance.cheatMode; }
	}

	void Awake()
	{
		//force singleton
		if(instance != null)
		{
			Debug.Log("Duplicate propertysettings!");
			Destroy(this);
			return;
		}
		instance = this;
	}
	
	private static string validString(string stringIn)
	{
		// Returns the input with each "&" replaced by "and", e.g. "A & B" becomes "A and B".
		if(stringIn.Contains("&"))
		{
			stringIn = stringIn.Replace("&", "and");
		}
		return stringIn;
	}
}

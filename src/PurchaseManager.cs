/*
 * Wraps the Unibill store on Android behind a single PurchaseManager component that
 * CreatePurchaseManager creates or adopts; almost every static method reads through instance, so
 * that call must come first. Initialize subscribes the instance to Unibiller events, and
 * reInitialize turns purchasesEnabled on once the biller is ready. PurchaseItem stores the
 * caller's handler and quantity, sets alreadyInTransaction and starts the store purchase. The
 * Unibiller callbacks then go through purchaseError or UBonPurchaseCompleteEvent into
 * ProcessTransaction, which clears the flag, calls the handler once and clears it. A restore
 * instead sets isRestoring, counts each completion and applies it through GameGlobal, then shows a
 * summary when Unibiller reports the restore finished.
 */
using System;
using System.Collections; 
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


/// <summary>
/// Purchase manager.  This is the class used when you need to use the store.
/// </summary>
public class PurchaseManager : MonoBehaviour {
	
	
	/// <summary>
	/// Id of the latest item reported complete during a restore; UBonPurchaseCompleteEvent sets it
	/// and passes it to GameGlobal.RestoreRemoveAdToken.
	/// </summary>
	public static string RestoredPurchaseID;
	
	/// <summary>
	/// True from the moment PurchaseItem starts a store purchase until ProcessTransaction runs;
	/// while set, further PurchaseItem calls fail at once.
	/// </summary>
	private bool alreadyInTransaction;
	/// <summary>
	/// Set false by Initialize and reInitialize, and true only when Unibiller is ready or already
	/// initialised; PurchaseItem and CanMakePurchases read it.
	/// </summary>
	public bool purchasesEnabled;
	
	public bool isRestoring { get; private set;  }
	
	/// <summary>
	/// Completions counted in the current restore; RestorePurchases resets it and
	/// UBonTransactionsRestored reports it.
	/// </summary>
	private int restoreCount;
	/// <summary>
	/// Callback for the purchase in flight; ProcessTransaction calls it once and then sets it to
	/// null.
	/// </summary>
	private PurchaseCompleteHandler currentHandler;
   


    #region singleton support

    private static GameObject purchaseManagerGlobal = null;
    public static PurchaseManager instance { get; private set; }

    #endregion




	
	/// <summary>
	/// Call this to see if purchases are even possible.
	/// </summary>
	public static bool CanMakePurchases(bool showAlert) {
        // Reads through instance, so this throws if CreatePurchaseManager has not run yet.
        bool canPurchase = instance.purchasesEnabled;
        if(!canPurchase && showAlert)
            AlertBoxDialog.ShowAlertBox(PBConstants.purchaseDisabledTitle, PBConstants.purchaseDisabledPrompt, PBConstants.OK, string.Empty, null);
        return canPurchase;
    }


	public static bool isUsingUniBill = false;
	  

	
	/// <summary>
	/// With a null go a new GameObject is made; otherwise go is used, along with any
	/// PurchaseManager already on it. Initialize runs only when instance was null, but
	/// DontDestroyOnLoad runs on every call.
	/// </summary>
	public static void CreatePurchaseManager(GameObject go = null)
	{
		if(instance == null)
		{
			Debug.Log("Creating purchase object!");
			if(go == null)
			{
				purchaseManagerGlobal = new GameObject("_purchaseManagerGlobal");
			}
			else
			{
				purchaseManagerGlobal = go;
			}
			
			instance = purchaseManagerGlobal.GetComponent<PurchaseManager>();
			if(instance == null)
			{
				instance = purchaseManagerGlobal.AddComponent<PurchaseManager>();
			}
			
			Initialize();
			
		}
		
		DontDestroyOnLoad(purchaseManagerGlobal);
	}
	
	public void Awake()
	{
		if(instance == null && gameObject.GetComponent<PurchaseManager>() == null)
		{
			Debug.Log("Auto Create Purchase Manager");
			CreatePurchaseManager(gameObject);
		}
		Debug.Log("Purchase Manager is awake!");
	}
	
	public void Start()
	{
        GameGlobal.EnableRemoveAdButton();
	}
	
	
	public static void RemoveObserver()
	{
	}








    /// <summary>
    /// Quantity from the last PurchaseItem call, stored even when that call is rejected;
    /// ProcessTransaction passes it to the handler.
    /// </summary>
    private int currentQuantity;
   
   
     
    /// <summary>
    /// ProcessTransaction invokes this after every transaction it handles, failures included, where
    /// the product id passed is "FAILED".
    /// </summary>
    public static Action<string> onPurchaseSuccess;
	
    
  

    public static string userId { get; private set; }

  
    /// <summary>
    /// reInitialize also runs on every resume from pause, so this keeps the onBillerReady
    /// subscription and the delayed Unibiller start to the first Android call.
    /// </summary>
    private static bool didInit = false;


	/// <summary>
	/// Sets purchasesEnabled false first and then re-enables it from Unibiller's state. The first
	/// Android call enables it at once if Unibiller is initialised, or else starts Unibiller after
	/// 3 seconds and waits for onBillerReady. Later calls only re-check Initialised. On other
	/// platforms purchases stay disabled.
	/// </summary>
	public static void reInitialize()
	{
        instance.purchasesEnabled = false;
      	if(Application.platform == RuntimePlatform.Android)
		{
     
			
			if(!didInit)
			{
				didInit = true;
   	
                Unibiller.onBillerReady += (UnibillState state) =>
				{
					foreach(PurchasableItem p in Unibiller.AllPurchasableItems)
					{
          
					}

					instance.purchasesEnabled = true;
					
				};
				isUsingUniBill = true;
				
				if(Unibiller.Initialised)
				{
					instance.purchasesEnabled = true;
					
				}
				else
				{
					instance.StartCoroutine(instance.initUnibillerWithDelay(3.0f));
				}
				
			}
			else
			{
				if(Unibiller.Initialised) instance.purchasesEnabled = true;
 
	
				
       	 	}
      
		}
		else
		{
			
           
            
		}
		
	}
	
	/// <summary>
	/// Skips the wait when delay is zero or negative; readiness is reported later through
	/// onBillerReady, not by this coroutine.
	/// </summary>
	private IEnumerator initUnibillerWithDelay(float delay)
	{
		if(delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		Unibiller.Initialise(); 
	}
	
	
	/// <summary>
	/// Called from CreatePurchaseManager right after instance is assigned, so the handlers are
	/// attached to that instance.
	/// </summary>
	private static void Initialize(){
		
		instance.purchasesEnabled = false;
        instance.alreadyInTransaction = false;
        if (Application.platform == RuntimePlatform.Android)
		{
            Unibiller.onPurchaseCancelled += instance.UBonPurchaseCancelled;
            Unibiller.onPurchaseFailed += instance.UBonPurchaseFailed;
            Unibiller.onPurchaseCompleteEvent += instance.UBonPurchaseCompleteEvent;
            Unibiller.onPurchaseRefunded += instance.UBonPurchaseRefunded;
            Unibiller.onTransactionsRestored += instance.UBonTransactionsRestored;		

			reInitialize();
            // After each resume, purchases are disabled until reInitialize finds Unibiller
            // initialised again.
            PBInfo.onResumeAfterPause += reInitialize;
		}
		else
		{
			
			Debug.Log("Purchases not available!");
		
		}
		
	}
	
    /// <summary>
    /// Set by UBonPurchaseFailed when the last Unibiller error contains ALREADY_OWNED; it picks
    /// purchaseError's alert text and is then reset.
    /// </summary>
    bool alreadyOwned = false; 
	void UBonPurchaseCancelled(PurchasableItem pi)
	{
        string message = "Purchase Cancelled";
  

		purchaseError(pi,message);
	}
	void UBonPurchaseFailed(PurchasableItem pi)
	{
        string message = "Purchase Failed"; 
        // Only the last error is inspected; with no errors, the failure is reported as a
        // cancellation.
        if(Unibiller.Errors.Length > 0)
        {
            alreadyOwned = false;

            if(Unibiller.Errors[Unibiller.Errors.Length-1].ToString().Contains("ALREADY_OWNED"))
            {
                message = "Item already purchased";
                alreadyOwned = true;
            }
        }
		else
		{
			message = "Purchase Cancelled";
		}
		
		
		purchaseError(pi,message);
	}

	/// <summary>
	/// The failure reaches the handler with product id "FAILED" and the reason string as the raw
	/// transaction.
	/// </summary>
	void purchaseError(PurchasableItem pi, string reason)
	{
        ProcessTransaction("FAILED", currentQuantity, reason, false);
        if(!alreadyOwned)
		AlertBoxDialog.ShowAlertBox(null, reason, "Unable to complete purchase at this time. Please try again later.", "OK", null, true, null);
        else
        AlertBoxDialog.ShowAlertBox(null, reason, "It appears this item has already been purchased, try restoring your purchases.", "OK", null, true, null);

        alreadyOwned = false;
	}
    void UBonPurchaseCompleteEvent(PurchaseEvent pe)
	{
	
		
		// During a restore no handler is called and alreadyInTransaction is left alone; if
		// RestoreRemoveAdToken returns false for the id, GameGlobal.OnRestoreItem runs instead.
		if(isRestoring)
		{
			restoreCount ++;
			RestoredPurchaseID = pe.PurchasedItem.Id;

			if (!GameGlobal.RestoreRemoveAdToken(RestoredPurchaseID))
			{
				if (GameGlobal.OnRestoreItem != null)
				{
					GameGlobal.OnRestoreItem.Execute();
				}
			}
		}
		else
		{
			// The handler receives the item id, the stored quantity and the PurchaseEvent itself
			// as the raw transaction.
			ProcessTransaction(pe.PurchasedItem.Id, currentQuantity,pe, true);
			
			if(Unibiller.Initialised)
			AlertBoxDialog.ShowAlertBox(null, "Purchase Completed", "Thank you for your purchase.", "OK", null, true, null);
		}
		
	}

    void UBonPurchaseRefunded(PurchasableItem pi)
    {

    }
	
	
	void UBonTransactionsRestored(bool success)
	{
		isRestoring = false;
		
		// A successful restore that found zero items still shows the "Unable to Restore" alert.
		if(success && restoreCount > 0)
		{
			AlertBoxDialog.ShowAlertBox("Items Restored", restoreCount+" items have been successfully restored.", "OK", string.Empty, null);
		}
		else
		{
			AlertBoxDialog.ShowAlertBox("Unable to Restore", "No items where found that could be restored.", "OK", string.Empty, null);
 	
		}
		
	}
	
	/// <summary>
	/// Needs an '@', length of at least 5 and '_' at index 2; it joins characters 0-1 and 3-4 with
	/// a hyphen, so "fr_CA@currency=CAD" becomes "fr-CA". Returns null when the pattern fails or
	/// CultureInfo rejects the name.
	/// </summary>
	private static CultureInfo cultureInfoFromIOSLocale(string iosLocale)
	{
		CultureInfo ci = null;
		
		if (iosLocale.Contains("@") && iosLocale.Length >= 5 && iosLocale[2] == '_') {
			string cultureName =  iosLocale.Substring(0, 2) + "-" + iosLocale.Substring(3,2);
			Debug.Log("new locale: " + cultureName);
			try
			{
				ci = new CultureInfo(cultureName);
			}
			catch(Exception e)
			{
				Debug.Log("error => " + e.Message);
				ci = null;
			}
			
		}
		
		return ci;
	}
	
	
	
	public static void RestorePurchases()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			// A call while a restore is running is ignored; on other platforms nothing happens.
			if(!instance.isRestoring)
			{
				instance.restoreCount = 0;
				instance.isRestoring = true;
				Unibiller.restoreTransactions();
			}
		}
		

	}

    /// <summary>
    /// Changes how the next completion is routed: with true it is counted as a restore instead of
    /// reaching the purchase handler.
    /// </summary>
    public static void setRestoreFlag(bool val)
    {
        instance.isRestoring = val;
    }












    public static bool validateAdUpgrade()
    {
		if(GameGlobal.hasAds)
		{
		 	return true;
		}
		return false;
    }


    private static void ProcessTransaction(string productID, int quantity, object rawTransaction, bool success)
	{
        Debug.Log(PBInfo.FINDME + "processTransaction called : " + productID + PBInfo.FINDME);

        // The flag is cleared before the handler runs, so the handler may start another purchase.
        instance.alreadyInTransaction = false;
		if(instance.currentHandler != null)
	
		{
	   

            if(!success)
            {
                if(Unibiller.Errors != null && Unibiller.Errors.Length > 0)
                {
                    Debug.Log("purchased failed - " + Unibiller.Errors[Unibiller.Errors.Length-1].ToString());
                }else
                {
                    Debug.Log("purchased failed - unknown reason");
                }
            }

			instance.currentHandler(productID, quantity, rawTransaction, success);
			instance.currentHandler = null;
            
			
		}
		else
		{
			Debug.Log("Current Handler is not set!");
		}

        // Called whether or not the transaction succeeded.
        if(onPurchaseSuccess != null)
        {
            onPurchaseSuccess(productID);
        }
		
	}
	
	
    /// <summary>
    /// Every rejection calls handler synchronously with a null transaction and false. A purchase
    /// that is started reports back later through ProcessTransaction.
    /// </summary>
    public static void PurchaseItem(string purchaseID, int quantity, PurchaseCompleteHandler handler)
	{
		
	  
		
		PBInfo.LogEvent("PurchaseAttempt: "+ purchaseID.ToLower());
        instance.currentQuantity = quantity;

		
		if(instance.purchasesEnabled && !instance.alreadyInTransaction)
	    {
            instance.alreadyInTransaction = true;
			instance.currentHandler = handler;

			Debug.Log("Attempting to buy "+quantity+" of "+purchaseID);

            instance.currentQuantity = quantity;
			// Forces purchase mode so the completion goes to the handler rather than the restore
			// counter.
			instance.isRestoring = false;
			PurchasableItem newItem = Unibiller.GetPurchasableItemById(purchaseID);
			
			// An id Unibiller does not know fails at once, with no store call and the in-progress
			// flag cleared.
			if(newItem != null)
			{
				
			}
			else
			{
                instance.alreadyInTransaction = false;
                handler(purchaseID, quantity, null, false);
                return;
			}
			
			Unibiller.initiatePurchase(purchaseID);
		}
		else
		{
            
            // The purchase in flight keeps its handler; only the new caller is failed.
            if(instance.alreadyInTransaction)
			{
                Debug.Log("Already waiting on transaction to complete!");
                handler(purchaseID, quantity, null, false);
                return;
			}
			// With purchases disabled, any stored handler is dropped before the caller is failed.
			instance.currentHandler = null;
			Debug.Log("Purchases disabled");
            handler(purchaseID, quantity, null, false);

      	}
 	}
	
	
	private void OnDestroy()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
		}
		
	}



}

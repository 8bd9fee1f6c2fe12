/*
 * Serializable description of one in-app product that converts to and from the Hashtable layout of
 * an inventory entry. ToHashtable writes the four fields under fixed keys and adds a GooglePlay
 * platform block, reusing a passed table. CompareHashTable checks those same four keys against the
 * fields.
 */
using System;
using System.Collections;

[Serializable]
public class PBPurchaseItem
{
	private const string TokenKey = "@id";
	private const string DescriptionKey = "description";
	private const string NameKey = "name";
	private const string PurchaseTypeKey = "@purchaseType";
	
	public PBPurchaseItem ()
	{}
	
	public PBPurchaseItem (PBPurchaseItem src)
	{
		token = src.token;
		purchaseType = src.purchaseType;
		name = src.name;
		description = src.description;
	}
	
	public string token;
	public PurchaseType purchaseType;
	public string name;
	public string description;
	
	public Hashtable ToHashtable(Hashtable oldHT = null)
	  {
	    Hashtable ht;
	    if (oldHT == null)
	    {
	      ht = new Hashtable();
	    }
	    else
	    {
	      ht = oldHT;
	    }
	    ht[TokenKey] = token;
	    ht[DescriptionKey] = description;
	    ht[NameKey] = name;
	    ht[PurchaseTypeKey] = purchaseType.ToString();
	    
	    // Existing platforms and GooglePlay tables are reused, so other keys in them survive and
	    // only these three entries are replaced.
	    Hashtable platforms = (Hashtable)ht["platforms"];
	    if (platforms == null)
	    {
	    platforms = new Hashtable();
	    ht["platforms"] = platforms;
	    }
	    
	    Hashtable gplay = (Hashtable)platforms["GooglePlay"];
	    if (gplay == null)
	    {
	    gplay = new Hashtable();
	    platforms["GooglePlay"] = gplay;
	    }
	    
	    gplay["priceInLocalCurrency"] = "1.1";
	    gplay["defaultLocale"] = "en_US";
	    // The GooglePlay ID is the token lowercased: "RemoveAds" becomes "removeads".
	    gplay["GooglePlay.Id"] = token.ToLower();
	    
	    return ht;
	  }
	  
	public bool CompareHashTable(Hashtable src)
	  {
	    // A table with fewer than four entries cannot hold every compared key; extra keys such as
	    // platforms are not checked.
	    if (src.Count < 4) {
	      return false;
	    }
	    
	    if (src[TokenKey].ToString() != token) {
	      return false;
	    }
	    if (src[DescriptionKey].ToString() != description) {
	      return false;
	    }
	    if (src[NameKey].ToString() != name) {
	      return false;
	    }
	    
	    if (src[PurchaseTypeKey].ToString() != purchaseType.ToString()) {
	      return false;
	    }
	    
	    return true;
	  }
}

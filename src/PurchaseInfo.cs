/*
 * Bundles a product's price, description and caption as strings; ToString renders them as a braced
 * block with one tab-indented line per field.
 */
using UnityEngine;

/// <summary>
/// Struct holding billing product information.
/// </summary>
public struct PurchaseInfo {
  public string price;
  public string description;
  public string caption;
  	
  public PurchaseInfo(string p, string d, string c) {
    price = p;
    description = d;
    caption = c;
  }
  
    public override string ToString()
	{
		return "{\n\tprice => " +price +"\n\tdescription => " +description + "\n\tcaption => " +caption+ "\n}";
	}
}

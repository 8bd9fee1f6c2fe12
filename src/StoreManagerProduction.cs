/*
 * Declares delegates for completed and restored purchases: product id, quantity, transaction
 * object and success flag.
 */
#region usings

using UnityEngine;

#endregion

#region delegates

public delegate void PurchaseCompleteHandler(string purchaseID, int quantity, object transaction, bool success);
public delegate void ProcessRestoreTransaction(string purchaseID, int quantity, object transaction, bool success);

#endregion

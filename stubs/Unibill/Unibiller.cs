// Plain stand-in for the Unibill billing plugin (a billing service is not rebuilt). Initialise reads
// the store's items from the game's inventory file (unibillInventory.json.txt beside the game) and
// reports ready. The store answers on the next frame, and it answers unpaid: a purchase fails and a
// restore finds nothing owned. Only code in tests/ sets canPay or owned.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public enum PurchaseType { Consumable, NonConsumable, Subscription }

public class PurchasableItem
{
    public string Id;
    public PurchaseType PurchaseType;
}

public class PurchaseEvent
{
    public PurchasableItem PurchasedItem;
}

public static class Unibiller
{
    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchasableItem> onPurchaseCancelled;
    public static event Action<PurchasableItem> onPurchaseFailed;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchasableItem> onPurchaseRefunded;
    public static event Action<bool> onTransactionsRestored;

    /// <summary>The player's account: whether it pays, and what it owns. Unpaid and empty here.</summary>
    public static bool canPay;
    public static readonly List<string> owned = new List<string>();

    static readonly List<string> errors = new List<string>();

    public static bool Initialised { get; private set; }
    public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];
    public static string[] Errors { get { return errors.ToArray(); } }

    public static void Initialise()
    {
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "unibillInventory.json.txt"))))
        {
            AllPurchasableItems = doc.RootElement.GetProperty("purchasableItems").EnumerateArray()
                .Select(e => new PurchasableItem { Id = e.GetProperty("@id").GetString(), PurchaseType = Enum.Parse<PurchaseType>(e.GetProperty("@purchaseType").GetString()) })
                .ToArray();
        }
        Initialised = true;
        onBillerReady?.Invoke(UnibillState.SUCCESS);
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        return AllPurchasableItems.FirstOrDefault(i => i.Id == id);
    }

    public static void initiatePurchase(string id)
    {
        PurchasableItem item = GetPurchasableItemById(id);
        Engine.Post(() =>
        {
            string error = item == null ? "ITEM_UNAVAILABLE"
                : item.PurchaseType != PurchaseType.Consumable && owned.Contains(id) ? "ALREADY_OWNED"
                : canPay ? null : "PAYMENT_DECLINED";
            if (error != null)
            {
                errors.Add(error);
                onPurchaseFailed?.Invoke(item);
                return;
            }
            if (item.PurchaseType != PurchaseType.Consumable)
                owned.Add(id);
            onPurchaseCompleteEvent?.Invoke(new PurchaseEvent { PurchasedItem = item });
        });
    }

    public static void restoreTransactions()
    {
        Engine.Post(() =>
        {
            foreach (string id in owned.ToArray())
                onPurchaseCompleteEvent?.Invoke(new PurchaseEvent { PurchasedItem = GetPurchasableItemById(id) });
            onTransactionsRestored?.Invoke(true);
        });
    }
}

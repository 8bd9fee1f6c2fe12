/*
 * Holds fixed English strings for a purchase-unavailable alert and a review-request prompt, with
 * OK, later and review button captions, shared as compile-time constants.
 */
using UnityEngine;

public static class PBConstants {

    public const string purchaseDisabledTitle = "Unable to make Purchase";
    public const string purchaseDisabledPrompt = "It seems that in-app purchases are un-available. Please check your device and/or account and try again later.";

    public const string OK = "OK";

    public const string reviewTitle = "Enjoy this App?";
    public const string reviewCaption = "If so, please take the time to review it on the store";
    public const string reviewLater = "Maybe Later";
    public const string reviewNow = "Review It";
}

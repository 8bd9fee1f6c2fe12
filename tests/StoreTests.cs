/*
 * Checks the remove-ads purchase and the restore flow. Each test uses GameProcess launches that
 * differ by account and by whether the product is already owned. Each case checks the tracker
 * event and the dialog box in the screen dump. It also checks whether the purchase button, the
 * restore button and the ad camera remain, and on success the stored kRVS_768 preference. Clicks
 * come after a 3.5-second wait, because a click right after launch is refused as disabled.
 */
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Product identifier passed as owned, so the account starts out already holding remove-ads.
    /// </summary>
    const string RemoveAds = "com.samplegames.ammofreeshoot.removeads";

    [Fact]
    public void RemoveAdsUnpaidShowsPurchaseFailedAndTheAdsStay()
    {
        using var game = new GameProcess("ammofree");
        game.Send("wait 3.5");
        // The log is joined from the click and a 0.1-second wait, so the tracker event is found
        // whichever of the two it lands in.
        string log = game.Text("click RemoveAdsButton") + game.Text("wait 0.1");
        Assert.Contains("tracker UA-0000000-1: PurchaseFailed", log);
        string screen = game.Text("show");
        Assert.Contains("gui box \"Purchase Failed\"", screen);
        Assert.Contains("sprite RemoveAdsButton", screen);
        // Button("OK") supplies the dialog's tap target. 0.3 seconds after the tap the box is gone
        // and the ad camera is still present.
        game.Send("tap " + game.Button("OK"));
        game.Send("wait 0.3");
        screen = game.Text("show");
        Assert.DoesNotContain("gui box", screen);
        Assert.Contains("camera _AdManager", screen);
    }

    [Fact]
    public void RemoveAdsPaidRemovesThemForGood()
    {
        string dir;
        using (var game = new GameProcess("ammofree", account: "paid"))
        {
            dir = game.DataDir;
            game.Send("wait 3.5");
            string log = game.Text("click RemoveAdsButton") + game.Text("wait 0.1");
            Assert.Contains("tracker UA-0000000-1: PurchaseComplete", log);
            string screen = game.Text("show");
            Assert.Contains("gui box \"Purchase Completed\"", screen);
            Assert.DoesNotContain("RemoveAdsButton", screen);
            Assert.DoesNotContain("RestoreButton", screen);
            Assert.DoesNotContain("camera _AdManager", screen);
            // The next launch must honour this integer pref: with it set to 1, no AdManager is
            // created.
            Assert.Contains("i\tkRVS_768\t1", game.Prefs());
        }
        using var next = new GameProcess("ammofree", dir);
        string again = next.Quit();
        Assert.DoesNotContain("AdManager created", again);
    }

    [Fact]
    public void PurchasesFailWhileDisabledDuringATransactionAndWhenAlreadyOwned()
    {
        // Three separate launches are used. The first clicks with no wait, so purchases are still
        // disabled. The second clicks twice without waiting for the first transaction. The third
        // uses an account that already owns the item.
        using (var early = new GameProcess("ammofree"))
        {
            string log = early.Text("click RemoveAdsButton");
            Assert.Contains("Purchases disabled", log);
            Assert.Contains("PurchaseFailed", log);
        }
        using (var twice = new GameProcess("ammofree"))
        {
            twice.Send("wait 3.5");
            // The first click must start a transaction without complaint. The second, sent while
            // it is pending, is rejected and logged as a failure.
            Assert.DoesNotContain("Already waiting", twice.Text("click RemoveAdsButton"));
            string second = twice.Text("click RemoveAdsButton");
            Assert.Contains("Already waiting on transaction to complete!", second);
            Assert.Contains("PurchaseFailed", second);
        }
        using var owned = new GameProcess("ammofree", owned: RemoveAds);
        owned.Send("wait 3.5");
        owned.Send("click RemoveAdsButton");
        owned.Send("wait 0.1");
        string screen = owned.Text("show");
        Assert.Contains("gui box \"Item already purchased\"", screen);
        Assert.Contains("It appears this item has already been purchased", screen);
    }

    [Fact]
    public void RestoreFindsNothingOrRestoresTheRemoveAdsToken()
    {
        // With nothing owned, restore opens Unable to Restore. With the token owned, it reports
        // one item, hides the remove-ads button and sets the same pref a paid purchase does.
        using (var nothing = new GameProcess("ammofree"))
        {
            nothing.Send("wait 3.5");
            nothing.Send("click RestoreButton");
            nothing.Send("wait 0.1");
            Assert.Contains("gui box \"Unable to Restore\"", nothing.Text("show"));
        }
        using var owned = new GameProcess("ammofree", owned: RemoveAds);
        owned.Send("wait 3.5");
        owned.Send("click RestoreButton");
        owned.Send("wait 0.1");
        string screen = owned.Text("show");
        Assert.Contains("gui box \"Items Restored\"", screen);
        Assert.Contains("1 items have been successfully restored.", screen);
        Assert.DoesNotContain("RemoveAdsButton", screen);
        Assert.Contains("i\tkRVS_768\t1", owned.Prefs());
    }
}

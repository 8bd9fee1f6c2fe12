/*
 * Runs dialogs, the store, the leaderboard, achievements, ammo and banner ads against the one junk
 * yard scene that Scene.Load launches in the test process, stepping the engine by hand and
 * catching console output with Scene.Printed. Every class here joins the scene collection, so
 * tests run one at a time and share the game's statics; each taps away the dialogs it opened and
 * puts changed flags back, often in finally blocks, so the next starts from a clear screen.
 */
using System;
using System.Linq;
using Shooter;
using SwimmyFish;
using UnityEngine;
using Xunit;

/// <summary>
/// Counts the calls made by name to Restored through an EventDelegate in the store test.
/// </summary>
public class RestoreProbe : MonoBehaviour
{
    public int restored;
    public void Restored() { restored++; }
}

[Collection("scene")]
public class SceneTests
{
    public SceneTests() { Scene.Load(); }

    [Fact]
    public void DialogShowsOneAtATimeBlocksInputAndHandsTheChoiceOnLater()
    {
        // -1 marks that no choice has come back yet.
        int chosen = -1;
        Assert.True(GUIAlertDialog.ShowAlertDialog("Title", "Message", "No", "Yes", r => chosen = r));
        // While one dialog is up, a second ShowAlertBox is refused with false and never drawn.
        Assert.False(AlertBoxDialog.ShowAlertBox("Other", "Second", "OK", "", null));
        Engine.Step();
        string screen = Scene.Screen();
        Assert.Contains("gui box \"Title\"", screen);
        Assert.Contains("gui label \"Message\"", screen);
        Assert.DoesNotContain("Other", screen);
        Assert.True(AlertBoxDialog.AlertOnScreen);
        // With the alert on screen, UI clicks and raw taps are both swallowed.
        Assert.False(Scene.Click("LeaderboardButton"));
        Engine.Tap(5, 5);
        Assert.False(InputManager.GetMouseButtonDown(0));

        // Yes is index 1, but it reaches the callback only after a short run, not in the frame of
        // the tap.
        Scene.TapButton("Yes");
        Assert.Equal(-1, chosen);
        Engine.Run(0.2f);
        Assert.Equal(1, chosen);
        Assert.False(AlertBoxDialog.AlertOnScreen);
        Assert.True(Scene.Click("LeaderboardButton"));

        // With null for a second button only OK is drawn, and it answers 0.
        Assert.True(AlertBoxDialog.ShowAlertBox(null, "Caption", "Text", "OK", null, true, r => chosen = r));
        Engine.Step();
        Assert.Single(Scene.Screen().Split('\n'), l => l.StartsWith("gui button"));
        Scene.TapButton("OK");
        Engine.Run(0.25f);
        Assert.Equal(0, chosen);

        // This callback opens a new dialog: once OK closes First, Next is up and blocks clicks
        // again, and its Yes answers 1.
        Assert.True(GUIAlertDialog.ShowAlertDialog("First", "", "OK", "", r => GUIAlertDialog.ShowAlertDialog("Next", "", "No", "Yes", n => chosen = n)));
        Engine.Step();
        Scene.TapButton("OK");
        Engine.Run(0.25f);
        Assert.False(Scene.Click("LeaderboardButton"));
        Scene.TapButton("Yes");
        Engine.Run(0.25f);
        Assert.Equal(1, chosen);
    }

    [Fact]
    public void UpgradePromptAppearsOnlyWithAdsAndStartsTheRemoveAdsPurchase()
    {
        // With ads on, CheckForUpgrade answers false and puts up the upgrade prompt.
        Assert.False(GameGlobal.CheckForUpgrade());
        Engine.Step();
        Assert.Contains("gui box \"Upgrade App?\"", Scene.Screen());
        Scene.TapButton("Upgrade Now");
        // Upgrade Now starts the remove-ads purchase, which fails here, so a Purchase Failed
        // dialog follows and is closed.
        string log = Scene.Printed(() => Engine.Run(0.3f));
        Assert.Contains("tracker UA-0000000-1: ForceUpgrade", log);
        Assert.Contains("tracker UA-0000000-1: PurchaseFailed", log);
        Assert.Contains("gui box \"Purchase Failed\"", Scene.Screen());
        Scene.TapButton("OK");
        Engine.Run(0.25f);

        // Without ads it answers true and shows no alert; hasAds is put back for the other tests.
        GameGlobal.hasAds = false;
        try
        {
            Assert.True(GameGlobal.CheckForUpgrade());
            Assert.False(GUIAlertDialog.showingAlert);
        }
        finally { GameGlobal.hasAds = true; }
    }

    [Fact]
    public void ForcedReviewPromptRemembersOnlyReviewIt()
    {
        // Setting ForceAppReview shows the prompt at the next frame; Maybe Later opens no link and
        // leaves PBdidReviewApp at 0, while Review It opens the store page and stores 1.
        GameGlobal.ForceAppReview = true;
        Engine.Step();
        Assert.Contains("gui box \"Enjoy this App?\"", Scene.Screen());
        string later = Scene.Printed(() => { Scene.TapButton("Maybe Later"); Engine.Run(0.25f); });
        Assert.DoesNotContain("OpenURL", later);
        Assert.Equal(0, PlayerPrefs.GetInt("PBdidReviewApp", 0));

        GameGlobal.ForceAppReview = true;
        string review = Scene.Printed(() => { Scene.TapButton("Review It"); Engine.Run(0.25f); });
        Assert.Contains("OpenURL: market://details?id=com.samplegames.junkyardshoot", review);
        Assert.Equal(1, PlayerPrefs.GetInt("PBdidReviewApp", 0));
    }

    [Fact]
    public void StoreAnswersUnknownItemsRestoresOtherItemsAndSaysWhenPurchasesAreOff()
    {
        bool? result = null;
        // An unknown id calls back with false before PurchaseItem returns.
        PurchaseManager.PurchaseItem("com.samplegames.junkyardshoot.nosuchitem", 1, (id, q, t, ok) => result = ok);
        Assert.False(result);

        // The junk yard project knows only its own remove-ads token.
        Assert.Equal(new[] { "com.samplegames.junkyardshoot.removeads" }, PBProjectProperties.AllPurchaseTokens);
        Assert.True(PurchaseManager.CanMakePurchases(true));
        // With purchases off, CanMakePurchases(true) answers false and leaves a purchases-disabled
        // dialog that shows after the next step.
        PurchaseManager.instance.purchasesEnabled = false;
        Assert.False(PurchaseManager.CanMakePurchases(true));
        PurchaseManager.instance.purchasesEnabled = true;
        Engine.Step();
        Assert.Contains("gui box \"" + PBConstants.purchaseDisabledTitle + "\"", Scene.Screen());
        Scene.TapButton(PBConstants.OK);
        Engine.Run(0.25f);

        var probe = new GameObject("probe").AddComponent<RestoreProbe>();
        // GameGlobal calls the probe's Restored by name for each restored item.
        Scene.Find<GameGlobal>("GameGlobal").onRestoreItem = new EventDelegate(probe, "Restored");
        // The owned id is the other game's remove-ads item: it is restored once and counted in the
        // message, yet hasAds stays true.
        Unibiller.owned.Add("com.samplegames.ammofreeshoot.removeads");
        try
        {
            PurchaseManager.RestorePurchases();
            Engine.Run(0.1f);
        }
        finally { Unibiller.owned.Clear(); }
        Assert.Equal(1, probe.restored);
        Assert.True(GameGlobal.hasAds);
        Assert.Contains("1 items have been successfully restored.", Scene.Screen());
        Scene.TapButton("OK");
        Engine.Run(0.25f);
    }

    [Fact]
    public void LeaderboardSkipsScoresThatCannotBeatTheKnownBestEitherWay()
    {
        // Index 0 of the leaderboard ids is the board whose rank and best score are checked.
        string board = GameGlobal.PBLeaderboardIDs[0];
        // A score of 0 is never sent to the score server.
        Assert.DoesNotContain("score server", Scene.Printed(() => GameCenterManager.ReportHighscore(0, 0)));
        string first = Scene.Printed(() => { GameCenterManager.ReportHighscore(1000, 0); Engine.Step(); });
        // The answer 1,1000,1 is kept as rank 1 and best 1000, so a later 999 is dropped as too
        // low without a request.
        Assert.Contains("report_score_listener.php answers 1,1000,1", first);
        Assert.Contains("Google Play: score 1000 reported", first);
        Assert.Equal(1, GameCenterManager.LeaderboardRanks[board]);
        Assert.Equal(1000, GameCenterManager.LeaderboardRanks[board + GameCenterManager.ScoreKey]);
        Assert.Contains("New HighScore of 999 is too low", Scene.Printed(() => GameCenterManager.ReportHighscore(999, 0)));

        // Listing "0" in AscLeaderboardIDs turns the comparison around: 2000 is now too big, while
        // 500 beats the known 1000 and becomes the stored best.
        GameGlobal.AscLeaderboardIDs.Add("0");
        try
        {
            Assert.Contains("New HighScore of 2000 is too big", Scene.Printed(() => GameCenterManager.ReportHighscore(2000, 0)));
            Assert.Contains("answers 1,500,1", Scene.Printed(() => { GameCenterManager.ReportHighscore(500, 0); Engine.Step(); }));
            Assert.Equal(500, GameCenterManager.LeaderboardRanks[board + GameCenterManager.ScoreKey]);
        }
        finally { GameGlobal.AscLeaderboardIDs.Remove("0"); }
    }

    /// <summary>
    /// Sets the last target type and fires a score update count times, runs a tenth of a second,
    /// and returns the printed text so achievement reports can be matched.
    /// </summary>
    static string Hits(TargetType type, int count)
    {
        return Scene.Printed(() =>
        {
            for (int i = 0; i < count; i++)
            {
                ShooterGamePanel.lastTargetType = type;
                GameEventManager.TriggerUpdateScore();
            }
            Engine.Run(0.1f);
        });
    }

    [Fact]
    public void JunkYardAchievementsUnlockAtTheirThresholds()
    {
        Scene.StartRound();
        // The streak is reset first, so hits from earlier tests do not count toward ten.
        Scene.Panel.ResetConsecutiveHits();
        // Nine hits report no streak; the tenth unlocks it at 100 and reports steps toward the
        // hundred-bottle one.
        Assert.DoesNotContain("hitStreak", Hits(TargetType.Normal, 9));
        string tenth = Hits(TargetType.Normal, 1);
        Assert.Contains("achievement CgkI_hitStreak progress 100", tenth);
        Assert.Contains("achievement CgkI_oneHundredBottles steps", tenth);
        string stars = Hits(TargetType.AmmoContainer, 1);
        Assert.Contains("CgkI_firstStar progress 100", stars);
        Assert.DoesNotContain("threeStars", stars);
        // Counts carry across calls: one star unlocks firstStar, two more make three, and 19 wall
        // bottles then one more make twenty.
        Assert.Contains("CgkI_threeStars progress 100", Hits(TargetType.AmmoContainer, 2));
        Assert.DoesNotContain("twentyBottles", Hits(TargetType.WallBottle, 19));
        Assert.Contains("CgkI_twentyBottles progress 100", Hits(TargetType.WallBottle, 1));
        Scene.EndRound();
    }

    [Fact]
    public void StarsAddFiveRoundsUpToThirtyAndCheatModeShootsForFree()
    {
        Scene.StartRound();
        ShooterGamePanel panel = Scene.Panel;
        // The ammoCount setter caps at 30 and rebuilds the grid with one child per round.
        panel.ammoCount = 40;
        Assert.Equal(30, panel.ammoCount);
        Assert.Equal(30, panel.ammoGrid.transform.childCount);
        panel.ammoCount = 27;
        // A star built from the reload prefab and shot by message adds five: 27 plus 5 is capped
        // at 30.
        GameObject star = NGUITools.AddChild(panel.targetManager.gameObject, panel.targetManager.reloadPrefab);
        star.SendMessage("ShotObject", Vector3.zero);
        Assert.Equal(30, panel.ammoCount);

        PBProjectProperties properties = Scene.Find<PBProjectProperties>("GameGlobal");
        // In cheat mode a miss spends nothing; with it off, the same miss takes 30 to 29.
        properties.cheatMode = true;
        Engine.Tap(5, 700);
        Assert.Equal(30, panel.ammoCount);
        properties.cheatMode = false;
        Engine.Tap(5, 700);
        Assert.Equal(29, panel.ammoCount);

        // At zero rounds the next frame switches to PLAYER_CRASH; after 1.6 s the results button
        // answers, going back to the title.
        panel.ammoCount = 0;
        Engine.Step();
        Assert.Equal(GAMESTATE.PLAYER_CRASH, panel.gameState);
        Engine.Run(1.6f);
        Assert.True(Scene.Click("ResultsButton"));
    }
}

[Collection("scene")]
public class BannerRetryTests
{
    public BannerRetryTests() { Scene.Load(); }

    [Fact]
    public void AFailedBannerRequestIsRetriedAfterTenSeconds()
    {
        // An empty banner id makes the request fail; the flags are cleared and the banner rebuilt
        // for a fresh request.
        AdMobPlugin admob = Scene.Find<AdMobPlugin>("_AdMobPlugin");
        string id = admob.bannerAppID;
        admob.bannerAppID = "";
        admob.adLoaded = false;
        admob.adVisible = false;
        admob.RecreateBannerView();
        // One failure prints in two seconds, none in the next seven, and another by the twelfth: a
        // failed request is retried ten seconds later.
        string failed = Scene.Printed(() => Engine.Run(2));
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(failed, "AdMob: banner request failed"));
        Assert.True(admob.lastBannerRequestFailed);
        Assert.DoesNotContain("banner request failed", Scene.Printed(() => Engine.Run(7)));
        Assert.Contains("AdMob: banner request failed", Scene.Printed(() => Engine.Run(3)));
        // With the id put back, the rebuilt banner shows within 15 seconds.
        admob.bannerAppID = id;
        admob.RecreateBannerView();
        Assert.Contains("AdMob: banner shown", Scene.Printed(() => Engine.Run(15)));
    }
}

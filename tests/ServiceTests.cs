/*
 * Drives the game through GameProcess with text commands, and checks its service hooks by
 * searching the returned log or screen dump. The hooks covered are the score server, leaderboards,
 * achievements, the sign-in label, banner ads and interstitial ads. Some tests keep the data
 * directory of a first launch and pass it to a second launch, so the second run sees what the
 * first one left. Played is the shared round driver: it starts a level, optionally taps a bird,
 * waits for LevelOver and returns the joined log.
 */
using System.IO;
using Xunit;

public class ServiceTests
{
    /// <summary>
    /// Joins every entry of game.Log with newlines. With hitABird false the round ends without any
    /// bird being tapped.
    /// </summary>
    static string Played(GameProcess game, bool hitABird)
    {
        game.Send("click StartButton");
        if (hitABird)
            game.Send("tap " + game.WaitFor("BirdBody"));
        game.WaitUntil("LevelOver");
        return string.Join("\n", game.Log);
    }

    [Fact]
    public void RoundEndReportsTheScoreAndTheNextLaunchFetchesTheRank()
    {
        // dir is declared outside the using block so the second launch can reopen the same data
        // directory after the first process is disposed.
        string dir;
        using (var first = new GameProcess("ammofree"))
        {
            dir = first.DataDir;
            // Play starts only after 5.5 seconds. The sign-in test shows that the player name
            // appears between 4.9 and 5.1 seconds after launch.
            first.Send("wait 5.5");
            string log = Played(first, true);
            Assert.Contains("score server: /report_score_listener.php answers 1,1,1", log);
            Assert.Contains("Google Play: score 1 reported to CgkI_highscore", log);
            Assert.Contains("Google Play leaderboards: CgkI_highscore 1", first.Text("click GameCenterButton"));
            // Quitting explicitly ends the first run before the second launch reuses dir.
            first.Quit();
        }
        using var next = new GameProcess("ammofree", dir);
        // The retrieve call must show up within two seconds of the new launch.
        Assert.Contains("score server: /retrieve_score_listener.php answers 1,1,1", next.Text("wait 2"));
    }

    [Fact]
    public void HitsUnlockAchievementsAndStepsAreSentFromUpdate()
    {
        using var game = new GameProcess("ammofree");
        game.Send("wait 5.5");
        string log = Played(game, true);
        Assert.Contains("Google Play: achievement CgkI_First_Feathers progress 100", log);
        Assert.Contains("Google Play: achievement CgkI_Veteran_Hunter steps 1", log);
        // The achievements list is read after going through ResultsButton. It must show both the
        // completed achievement and the one-step count.
        game.Send("wait 1");
        game.Send("click ResultsButton");
        Assert.Contains("Google Play achievements: CgkI_First_Feathers 100, CgkI_Veteran_Hunter steps 1", game.Text("click AchievementsButton"));
    }

    [Fact]
    public void SignInAfterFiveSecondsNamesThePlayerAndThePanelHidesInPlay()
    {
        using var game = new GameProcess("ammofree");
        // The 4.9-second and 0.2-second waits bracket the five-second sign-in: the label shows the
        // generic name before it and the player's name after.
        game.Send("wait 4.9");
        Assert.Contains("label GooglePlayName: Google Play", game.Text("show"));
        game.Send("wait 0.2");
        Assert.Contains("label GooglePlayName: Player One", game.Text("show"));
        game.Send("click StartButton");
        game.Send("wait 0.1");
        // 0.1 seconds after StartButton, the label no longer appears in the screen dump at all.
        Assert.DoesNotContain("GooglePlayName", game.Text("show"));
    }

    [Fact]
    public void BannersShowInTheSpaceTakenFromTheCamerasAndAreRecreatedOnATurn()
    {
        using var game = new GameProcess("ammofree");
        Assert.Contains("AdMob: banner shown", game.Text("wait 3"));
        string screen = game.Text("show");
        // 0.931 plus 0.069 makes 1.0: the main camera gives up the top strip of the viewport
        // height, and the ad camera's rect starts where the main one ends.
        Assert.Contains("camera Main Camera rect 0.000 0.000 1.000 0.931", screen);
        Assert.Contains("camera _AdManager rect 0.000 0.931 1.000 0.069", screen);
        // After turn, the banner must be recreated and shown again within three seconds.
        game.Send("turn");
        string turned = game.Text("wait 3");
        Assert.Contains("Recreating the banner view!", turned);
        Assert.Contains("AdMob: banner shown", turned);
    }

    [Fact]
    public void AHigherPriorityBannerReplacesALowerOneOnceLoaded()
    {
        // WithPrefs seeds stored preferences before launch. The kADM_38 entry lists AMZN before
        // ADMOB, and the test treats that order as priority.
        using var game = GameProcess.WithPrefs("ammofree", "s\tkADM_38\tAMZN,ADMOB\n");
        Assert.Contains("Amazon: banner hidden", game.Text("wait 2"));
        game.Send("turn");
        string log = game.Text("wait 40");
        // The pattern needs AdMob shown first. Later in the log, Amazon shown must be followed
        // immediately by AdMob hidden. The 40-second wait gives the Amazon banner time to load.
        Assert.Matches(@"AdMob: banner shown(.|\n)*Amazon: banner shown\nAdMob: banner hidden", log);
    }

    [Fact]
    public void UnknownPluginNamesInTheStoredOrderAreDropped()
    {
        // FOO is unknown in both entries. After startup kADM_38 keeps only ADMOB, and kADM_39
        // becomes empty, so the trailing 30 is dropped as well.
        using var game = GameProcess.WithPrefs("ammofree", "s\tkADM_38\tFOO,ADMOB\ns\tkADM_39\tFOO,30\n");
        string prefs = game.Prefs();
        Assert.Contains("s\tkADM_38\tADMOB\n", prefs);
        Assert.Contains("s\tkADM_39\t\n", prefs);
        string log = game.Quit();
        Assert.Contains("WARNING: Unknown plugin type: FOO", log);
        Assert.DoesNotContain("Amazon", log);
        // The rewritten prefs still produce an AdMob banner on the next launch.
        using var next = new GameProcess("ammofree", game.DataDir);
        Assert.Contains("AdMob: banner view created", next.Quit());
    }

    [Fact]
    public void InterstitialsLoadOneAtATimeAndShowAtTheTitleWhenDue()
    {
        // The interstitial checks run on a second launch, over the directory left by a first
        // launch that only quit.
        string dir;
        using (var first = new GameProcess("ammofree"))
        {
            dir = first.DataDir;
            first.Quit();
        }
        using var game = new GameProcess("ammofree", dir);
        string loads = game.Text("wait 5.5");
        Assert.Contains("AdMob: interstitial loaded", loads);
        // Interstitials load one at a time: within 5.5 seconds only AdMob has loaded, and Amazon
        // loads in the next five.
        Assert.DoesNotContain("Amazon: interstitial loaded", loads);
        Assert.Contains("Amazon: interstitial loaded", game.Text("wait 5"));
        Played(game, false);
        game.Send("wait 1");
        string shown = game.Text("click ResultsButton");
        Assert.Contains("AdMob: interstitial shown", shown);
        // While the interstitial is up, StartButton is ignored until the event mask is reset about
        // 1.8 seconds later. Only after that does a click start the game.
        Assert.Contains("click on StartButton did nothing", game.Text("click StartButton"));
        Assert.Contains("Reseting event mask", game.Text("wait 1.8"));
        Assert.Contains("GameStart", game.Text("click StartButton"));
    }
}

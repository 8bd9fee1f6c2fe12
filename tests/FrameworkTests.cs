/*
 * Drives whole game launches through GameProcess, one child process per launch with its own data
 * folder, and checks what the commands print and what PlayerPrefs.txt holds afterwards. Stored
 * preferences are seeded as tab-separated lines of type, key and value, so a test can start the
 * game at a chosen run count or review state. Each launch is disposed by its using block, and some
 * tests start a second launch on the same folder to see what the first one left behind.
 */
using System.IO;
using Xunit;

public class FrameworkTests
{
    /// <summary>
    /// Starts a launch on the given stored preferences, lets a tenth of a second run and reports
    /// whether OnGUI drew the review question box; the process is killed when the using scope ends.
    /// </summary>
    static bool Asks(string prefs)
    {
        using var game = GameProcess.WithPrefs("ammofree", prefs);
        game.Send("wait 0.1");
        return game.Text("show").Contains("gui box \"Enjoy this App?\"");
    }

    [Fact]
    public void ReviewPromptAsksOnEveryThirdRunAfterTheFourthAndRemembersAReview()
    {
        // Of these seeds only a stored run count of 5 asks: 6 and 2 do not, nor does 5 once
        // PBdidReviewApp is stored or once the stored ask count is 4.
        Assert.False(Asks("i\tappRunCount\t6\n"));
        Assert.False(Asks("i\tappRunCount\t2\n"));
        Assert.False(Asks("i\tappRunCount\t5\ni\tPBdidReviewApp\t1\n"));
        Assert.False(Asks("i\tappRunCount\t5\ni\tCFreviewAskCount\t4\n"));
        // Declining must neither open a link nor store PBdidReviewApp; the file is read after Quit
        // so anything written on quit is included.
        using (var later = GameProcess.WithPrefs("ammofree", "i\tappRunCount\t5\n"))
        {
            later.Send("wait 0.1");
            later.Send("tap " + later.Button("Maybe Later"));
            later.Send("wait 0.3");
            string log = later.Quit();
            Assert.DoesNotContain("OpenURL", log);
            Assert.DoesNotContain("PBdidReviewApp", File.ReadAllText(Path.Combine(later.DataDir, "PlayerPrefs.txt")));
        }
        using var review = GameProcess.WithPrefs("ammofree", "i\tappRunCount\t5\n");
        review.Send("wait 0.1");
        review.Send("tap " + review.Button("Review It"));
        Assert.Contains("OpenURL: market://details?id=com.samplegames.ammofreeshoot", review.Text("wait 0.3"));
        review.Quit();
        // The prefs file is read only after quitting, so the review flag must have been saved by
        // then.
        Assert.Contains("i\tPBdidReviewApp\t1", File.ReadAllText(Path.Combine(review.DataDir, "PlayerPrefs.txt")));
    }

    [Fact]
    public void ShareWritesTheScreenshotAndSharesItOnceAtATime()
    {
        using var game = new GameProcess("ammofree");
        string url = game.Text("click FacebookShareButton");
        Assert.Contains("share sheet: file= text=Check out this fun game I've been playing. subject=http://play.google.com/store/apps/details?id=com.samplegames.ammofreeshoot (facebook)", url);
        game.Send("click StartButton");
        game.WaitUntil("LevelOver");
        // Two clicks in a row must still produce one share sheet, which the match count below
        // checks.
        game.Send("click ShareButton");
        game.Send("click ShareButton");
        string shared = game.Text("wait 1");
        string file = Path.Combine(game.DataDir, "screenshot.png");
        Assert.True(File.Exists(file));
        Assert.Contains("share sheet: file=" + file + " text=Check out my 'Ammo-free Shoot' score, by http://www.samplegames.example, #AMMO-FREESHOOT subject=Re:Ammo-free Shoot", shared);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(shared, "share sheet"));
        Assert.Contains("Share complete: True", shared);
        Assert.Contains("tracker UA-0000000-1: ShareComplete", shared);
    }

    [Fact]
    public void SoundAndMusicTogglesMuteAndAreAppliedAtTheNextLaunch()
    {
        string dir;
        using (var game = new GameProcess("ammofree"))
        {
            dir = game.DataDir;
            Assert.Contains("music: theme paused", game.Text("click MusicToggle"));
            game.Send("click SoundToggle");
            // The second of three SoundToggle clicks is the one that plays the chime at volume
            // 0.25.
            Assert.Contains("sound: chime at volume 0.25", game.Text("click SoundToggle"));
            game.Send("click SoundToggle");
            string prefs = game.Prefs();
            Assert.Contains("i\tkMusicDisable\t0", prefs);
            Assert.Contains("i\tkFXDisable\t0", prefs);
        }
        // This launch reuses the first one's data folder, so it starts from the preferences the
        // first left; a tap during the round must print no sound and the theme must not start
        // playing.
        using var next = new GameProcess("ammofree", dir);
        next.Send("click StartButton");
        string shot = next.Text("tap 5 5") + next.Text("wait 1");
        Assert.DoesNotContain("sound:", shot);
        Assert.DoesNotContain("music: theme playing", next.Quit());
    }

    [Fact]
    public void LinkButtonsOpenTheCompanyPageAndStoreListing()
    {
        using var game = new GameProcess("ammofree");
        Assert.Contains("OpenURL: http://www.facebook.com/samplegames", game.Text("click FacebookPageButton"));
        string apps = game.Text("click AllAppsButton");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=Sample+Games+LLC", apps);
        Assert.Contains("tracker UA-0000000-1: ShowAllAppsTapped", apps);
    }

    [Fact]
    public void ALongPauseCountsANewRunAndATurnMakesRoomForTheBanner()
    {
        using var game = new GameProcess("ammofree");
        // A 10 s pause does not yet count a new run; after the 1000 s pause the run count reaches
        // 2 and the score server is contacted on resume.
        game.Send("pause 10");
        Assert.Contains("i\tappRunCount\t1\n", game.Prefs());
        game.Send("wait 4");
        string resumed = game.Text("pause 1000");
        Assert.Contains("score server: /pb_listener2.php", resumed);
        string prefs = game.Prefs();
        Assert.Contains("i\tappRunCount\t2\n", prefs);
        Assert.Contains("PBlastNow", prefs);
        Assert.Contains("PBTimeOnQuit", prefs);
        Assert.Contains("Attempting to buy 1 of com.samplegames.ammofreeshoot.removeads", game.Text("click RemoveAdsButton"));
        // After the screen turns, the main camera keeps the lower 0.93 of the height and the
        // _AdManager camera takes the top 0.07.
        game.Send("turn");
        game.Send("wait 0.1");
        string screen = game.Text("show");
        Assert.Contains("camera Main Camera rect 0.000 0.000 1.000 0.930", screen);
        Assert.Contains("camera _AdManager rect 0.000 0.930 1.000 0.070", screen);
    }
}

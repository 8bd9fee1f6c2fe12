/*
 * Starts Ammo-Free Shoot in a fresh child process and checks a first launch end to end: a title
 * page without debug objects, the user id, app id and run count written to stored preferences, and
 * the ad, purchase and GameCenter objects and the theme music announced in the log by the time it
 * quits.
 */
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = false)]

public class LaunchTests
{
    [Fact]
    public void LaunchInitialisesTheFrameworkAndShowsTheTitle()
    {
        using var game = new GameProcess("ammofree");
        string screen = game.Text("show");
        Assert.Contains("label Title: AMMO-FREE SHOOT", screen);
        Assert.Contains("label Best: 0", screen);
        Assert.DoesNotContain("DebugInfo", screen);
        Assert.DoesNotContain("DebugPanel", screen);
        string prefs = game.Prefs();
        Assert.Contains("s\tPBuserID\t1001", prefs);
        Assert.Contains("s\tkPBAppID\t1", prefs);
        Assert.Contains("i\tappRunCount\t1", prefs);
        string log = game.Quit();
        Assert.Contains("AdManager created", log);
        Assert.Contains("Creating purchase object!", log);
        Assert.Contains("Creating GameCenter object!", log);
        Assert.Contains("music: theme playing", log);
    }
}

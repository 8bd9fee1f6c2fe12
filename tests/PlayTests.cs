/*
 * Plays whole rounds of both shooters through GameProcess, each test in its own child process and
 * data folder with the seed fixed at 7, so targets come at the same times. Commands go one at a
 * time, and their printed lines are matched for sounds, screen labels, sprite counts and tracker
 * events. ScoringTests reads the time bar's width from show output to measure the time a star
 * adds.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Junk yard bottles come in two colours; the pattern matches either name.
    /// </summary>
    const string Bottle = "(?:Green|Brown)Bottle";

    static int Count(string text, string pattern) { return Regex.Matches(text, pattern).Count; }

    [Fact]
    public void AmmofreeRoundSpawnsBirdsScoresHitsAndEndsOnTheClock()
    {
        using var game = new GameProcess("ammofree");
        game.Send("click StartButton");
        // WaitFor gives the bird's screen position, which the tap then hits.
        string shot = game.Text("tap " + game.WaitFor("BirdBody"));
        Assert.Contains("sound: explode", shot);
        Assert.Contains("MeshExploder: Bird(Clone) explodes", shot);
        string screen = game.Text("show");
        Assert.Contains("label Score: 1", screen);
        Assert.Contains("object Flash(Clone)", screen);
        // A vertical bird plus 22 more seconds puts the round near its end: the chime sounds and
        // the time bar has turned red, its green channel below 0.70.
        game.WaitFor("VerticalBird");
        game.Send("wait 20");
        string late = game.Text("wait 2");
        Assert.Contains("sound: chime", late);
        Assert.Matches(@"sprite TimeBar: timebar width \d+ color RGBA\(1\.00, 0\.[0-6]\d", game.Text("show"));
        // Ten seconds more run out the clock: the no-ammo sound and a LevelOver tracker event end
        // the round.
        string end = game.Text("wait 10");
        Assert.Contains("sound: noammo", end);
        Assert.Contains("tracker UA-0000000-1: LevelOver", end);
    }

    [Fact]
    public void JunkYardRoundSpendsRoundsAndEndsWhenTheyRunOut()
    {
        using var game = new GameProcess("junkyard");
        // Before the round starts the title page already shows one to four bottles.
        Assert.InRange(Count(game.Text("show"), "object " + Bottle + @"\(Clone\)"), 1, 4);
        game.Send("click StartButton");
        // A junk yard round starts with 15 rounds, one AmmoIcon sprite each.
        Assert.Equal(15, Count(game.Text("show"), "sprite AmmoIcon"));
        game.Send("tap " + game.WaitFor(Bottle));
        string screen = game.Text("show");
        Assert.Contains("label Score: 1", screen);
        Assert.Equal(14, Count(screen, "sprite AmmoIcon"));
        // A tap at 200 10 lands on the floor; it still spends a round, leaving 13.
        string floor = game.Text("tap 200 10");
        Assert.Contains("Hit Floor!", floor);
        Assert.Contains("sound: ricochet", floor);
        // These 13 misses use the last rounds: 15, less the bottle and the floor shot, less 13,
        // leaves none.
        for (int i = 0; i < 13; i++)
            game.Send("tap 1109 100");
        Assert.DoesNotContain("sprite AmmoIcon", game.Text("show"));
        // An empty ammo grid ends the round within a second.
        Assert.Contains("tracker UA-0000000-1: LevelOver", game.Text("wait 1"));
    }

    [Fact]
    public void ResultsShowTheRoundThenTheTitleComesBackAfterOneSecond()
    {
        using var game = new GameProcess("ammofree");
        game.Send("click StartButton");
        game.Send("tap " + game.WaitFor("BirdBody"));
        // A second tap at 5 5 misses, which is why the results count two shots and one hit.
        game.Send("tap 5 5");
        game.WaitUntil("LevelOver");
        string results = game.Text("show");
        Assert.Contains("label FinalScore: Score: 1", results);
        // A first hit sets a new best score and streak, each marked with the red NEW! markup.
        Assert.Contains("label FinalBest: [FF0000]NEW! [-]BEST SCORE: 1", results);
        Assert.Contains("label FinalStats: Shots Fired: 2 | Birds Hit: 1 | [FF0000]NEW! [-]Best Hit Streak: 1", results);
        // The best of 1 is stored in the preferences file as an int under hsk23.
        Assert.Contains("i\thsk23\t1", game.Prefs());
        game.Send("click ResultsButton");
        Assert.Contains("label GameOver", game.Text("show"));
        // The first click leads to the GameOver label; only after one more second does the next
        // click return to the title, with the score reset and the best kept.
        game.Send("wait 1");
        game.Send("click ResultsButton");
        string title = game.Text("show");
        Assert.Contains("label Title: AMMO-FREE SHOOT", title);
        Assert.Contains("label Score: 0", title);
        Assert.Contains("label Best: 1", title);
    }

    [Fact]
    public void BestScoreAndStreakAreReadBackAtTheNextLaunch()
    {
        string dir;
        // The first process scores one hit, runs out the clock and quits, so its preferences are
        // written before the second launch reads the same folder.
        using (var first = new GameProcess("ammofree"))
        {
            dir = first.DataDir;
            first.Send("click StartButton");
            first.Send("tap " + first.WaitFor("BirdBody"));
            first.Send("wait 31");
            first.Quit();
        }
        using var next = new GameProcess("ammofree", dir);
        Assert.Contains("label Best: 1", next.Text("show"));
        next.Send("click StartButton");
        // A scoreless round leaves best score and streak at 1 and shows no NEW!, so both were read
        // back from storage.
        next.Send("wait 31");
        string results = next.Text("show");
        Assert.Contains("label FinalBest: BEST SCORE: 1", results);
        Assert.Contains("Best Hit Streak: 1", results);
        Assert.DoesNotContain("NEW!", results);
    }
}

public class ScoringTests
{
    /// <summary>
    /// Parses the time bar's width from the show output; more time left gives a wider bar.
    /// </summary>
    static int TimeBar(GameProcess game)
    {
        return int.Parse(System.Text.RegularExpressions.Regex.Match(game.Text("show"), @"sprite TimeBar: timebar width (\d+)").Groups[1].Value);
    }

    [Fact]
    public void AVerticalBirdScoresTwoAndAStarAddsFiveSeconds()
    {
        using var game = new GameProcess("ammofree");
        game.Send("click StartButton");
        game.WaitFor("VerticalBird");
        // Find is called again after the wait so the tap uses the bird's current position.
        game.Send("wait 0.2");
        game.Send("tap " + game.Find("VerticalBird"));
        Assert.Contains("label Score: 2", game.Text("show"));
        string star = game.WaitFor("Star");
        int before = TimeBar(game);
        game.Send("tap " + star);
        Assert.Contains("sound: reload", string.Join("\n", game.Log));
        // Five more seconds widen the bar by 79 to 80, about 16 per second.
        Assert.InRange(TimeBar(game) - before, 79, 80);
    }

    [Fact]
    public void AMissAndTheWallBreakTheStreakAndANotShootableHitKeepsIt()
    {
        using var game = new GameProcess("junkyard");
        game.Send("click StartButton");
        const string bottle = "(?:Green|Brown)Bottle";
        // Hits alternate with a miss at 5 700, the wall at 1109 100 and a not-shootable object at
        // 640 502; only hits explode. Streaks go 1, reset, 1, reset, 1, then 2, since the
        // not-shootable tap keeps the streak, so the best is 2.
        foreach (string shot in new[] { "hit", "5 700", "hit", "1109 100", "hit", "640 502", "hit" })
        {
            string tap = game.Text("tap " + (shot == "hit" ? game.WaitFor(bottle) : shot));
            Assert.Equal(shot == "hit", tap.Contains("sound: explode"));
        }
        // The ricochet is looked for in the whole log after one more short wait, not in a single
        // tap's output.
        game.Send("wait 0.1");
        Assert.Contains("sound: ricochet", string.Join("\n", game.Log));
        // Eight misses spend the rest: 15 rounds less the seven taps above leaves 8.
        for (int i = 0; i < 8; i++)
            game.Send("tap 5 700");
        game.WaitUntil("LevelOver");
        Assert.Contains("Bottles Hit: 4 | [FF0000]NEW! [-]Best Hit Streak: 2", game.Text("show"));
    }
}

using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Shooter;
using UnityEngine;
using Xunit;

[CollectionDefinition("scene", DisableParallelization = true)]
public class SceneCollection { }

/// <summary>
/// The Junk Yard Shoot scene loaded once in this test process by the example host's Launch, for the
/// calls that need a scene and no player (the game's statics live for the whole process). It runs 6 s
/// first, so Google Play has signed in and billing is ready.
/// </summary>
public static class Scene
{
    static bool launched;

    public static void Load()
    {
        if (launched)
            return;
        launched = true;
        Environment.SetEnvironmentVariable("RANDOM_SEED", "7");
        Application.persistentDataPath = Directory.CreateTempSubdirectory("scene").FullName;
        Program.Launch(GameID.JunkYardShoot);
        Engine.Run(6);
    }

    /// <summary>Runs the action and returns what it printed.</summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        var captured = new StringWriter();
        Console.SetOut(captured);
        try { action(); }
        finally { Console.SetOut(console); }
        return captured.ToString();
    }

    public static string Screen() { return string.Join("\n", Engine.Describe()); }

    public static bool Click(string name) { return UICamera.Click(GameObject.Find(name)); }

    /// <summary>Taps the OnGUI button with that text.</summary>
    public static void TapButton(string text)
    {
        Engine.Step();
        Match m = Regex.Match(Screen(), "gui button \"" + Regex.Escape(text) + "\" .* at (\\d+) (\\d+)");
        Assert.True(m.Success, "no button " + text);
        Engine.Tap(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value));
    }

    public static ShooterGamePanel Panel { get { return ShooterGamePanel.instance; } }

    public static void StartRound()
    {
        if (Panel.gameState != GAMESTATE.GAME)
            Assert.True(Click("StartButton"));
    }

    /// <summary>Runs the rounds out and goes back to the title page.</summary>
    public static void EndRound()
    {
        Panel.ammoCount = 0;
        Engine.Run(1.6f);
        Assert.True(Click("ResultsButton"));
        Engine.Step();
    }

    public static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
}

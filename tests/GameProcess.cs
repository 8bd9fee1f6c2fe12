using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Drives the example host as a player would: a child process with its own data folder, one command
/// at a time, returning what each command printed. Launched through this assembly's Main, which
/// hands on to the host; "paid" or "owned" ids set the billing stand-in's account first.
/// </summary>
public sealed class GameProcess : IDisposable
{
    readonly Process process;
    public readonly string DataDir;
    public readonly List<string> Log = new List<string>();

    public GameProcess(string game, string dataDir = null, string account = "unpaid", string owned = "-")
    {
        DataDir = dataDir ?? Directory.CreateTempSubdirectory("game").FullName;
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        foreach (string a in new[] { "exec", typeof(GameProcess).Assembly.Location, account, owned, game })
            info.ArgumentList.Add(a);
        info.Environment["GAME_DATA_DIR"] = DataDir;
        info.Environment["RANDOM_SEED"] = "7";
        process = Process.Start(info);
        Send(null);
    }

    /// <summary>A launch whose data folder already holds these stored preferences.</summary>
    public static GameProcess WithPrefs(string game, string prefs)
    {
        string dir = Directory.CreateTempSubdirectory("game").FullName;
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.txt"), prefs);
        return new GameProcess(game, dir);
    }

    /// <summary>Runs one command and returns the lines it printed.</summary>
    public List<string> Send(string command)
    {
        if (command != null)
            process.StandardInput.WriteLine(command);
        process.StandardInput.WriteLine("wait 0");
        var lines = new List<string>();
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && line != "> wait 0")
            lines.Add(line);
        Log.AddRange(lines);
        return lines;
    }

    public string Text(string command) { return string.Join("\n", Send(command)); }

    /// <summary>The screen position that show gives for the first visible object whose name starts so, or null.</summary>
    public string Find(string objectName)
    {
        Match m = Send("show").Select(l => Regex.Match(l, @"^\s+object " + objectName + @"\S* at (\d+ \d+)$")).FirstOrDefault(x => x.Success);
        return m == null ? null : m.Groups[1].Value;
    }

    /// <summary>Where to tap for the OnGUI button with that text, or null.</summary>
    public string Button(string text)
    {
        Match m = Send("show").Select(l => Regex.Match(l, @"gui button ""(.*)"" .* at (\d+ \d+)$")).FirstOrDefault(x => x.Success && x.Groups[1].Value == text);
        return m == null ? null : m.Groups[2].Value;
    }

    /// <summary>Waits in half seconds, at most the given time, until such an object shows.</summary>
    public string WaitFor(string objectName, float seconds = 30)
    {
        for (float t = 0; t < seconds; t += 0.5f)
        {
            string at = Find(objectName);
            if (at != null)
                return at;
            Send("wait 0.5");
        }
        Assert.Fail(objectName + " never showed");
        return null;
    }

    /// <summary>Runs frames a tenth of a second at a time, at most the given time, until the text is printed.</summary>
    public string WaitUntil(string text, float seconds = 40)
    {
        for (float t = 0; t < seconds; t += 0.1f)
        {
            string printed = Text("wait 0.1");
            if (printed.Contains(text))
                return printed;
        }
        Assert.Fail(text + " never printed");
        return null;
    }

    public string Prefs()
    {
        Send(null);
        return File.ReadAllText(Path.Combine(DataDir, "PlayerPrefs.txt"));
    }

    /// <summary>Quits (OnApplicationQuit) and returns everything the process printed.</summary>
    public string Quit()
    {
        process.StandardInput.WriteLine("quit");
        process.StandardInput.Close();
        Log.AddRange(process.StandardOutput.ReadToEnd().Split('\n'));
        process.WaitForExit();
        return string.Join("\n", Log);
    }

    public void Dispose()
    {
        if (!process.HasExited)
            process.Kill();
        process.Dispose();
    }
}

public static class StoreTestHost
{
    /// <summary>The test assembly's entry: "paid" makes the billing stand-in's account pay, the
    /// comma-separated ids are owned already, then the example host runs the game.</summary>
    public static int Main(string[] args)
    {
        Unibiller.canPay = args[0] == "paid";
        Unibiller.owned.AddRange(args[1].Split(',').Where(id => id != "-"));
        return Program.Main(args.Skip(2).ToArray());
    }
}

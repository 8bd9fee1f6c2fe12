// The example host: it does Unity's part for one of the two games. It builds that game's scene in
// code (each object built inactive, its fields set as a scene would set them, then activated in
// order), runs the frame loop on the engine stand-in and takes a player's commands on standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using Shooter;
using SwimmyFish;
using UnityEngine;

/// <summary>
/// The scene state lives in static fields that nothing clears, so a second Launch would add a
/// second scene's roots to those of the first.
/// </summary>
public static class Program
{
    /// <summary>
    /// This is the layer number for the UI. The UI camera renders only this layer, through the
    /// culling mask 1 &lt;&lt; 5 = 32.
    /// </summary>
    const int UILayer = 5;
    /// <summary>
    /// Every parentless object made through Make goes here. Each stays inactive until Launch
    /// activates them in the order they were created.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// This holds the template objects: targets, the ammo icon and the effects. It is made without
    /// Make, so it never joins roots and Launch leaves it inactive.
    /// </summary>
    static GameObject prefabs;

    /// <summary>
    /// Exactly one argument, ammofree or junkyard, picks the game; anything else prints the usage
    /// line and returns 2 before any scene is built. Both quit and end of input lead to Engine.Quit
    /// and exit code 0.
    /// </summary>
    public static int Main(string[] args)
    {
        GameID game;
        if (args.Length == 1 && args[0] == "ammofree")
            game = GameID.AmmofreeShoot;
        else if (args.Length == 1 && args[0] == "junkyard")
            game = GameID.JunkYardShoot;
        else
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- ammofree|junkyard   (commands on standard input)");
            return 2;
        }

        Launch(game);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The line is trimmed, then split on spaces with empty pieces dropped, so "  tap  3 4
            // " gives [tap, 3, 4]. Tabs inside a line are not separators.
            string[] cmd = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines, and lines whose first word starts with #, are skipped without the echo
            // below.
            if (cmd.Length == 0 || cmd[0].StartsWith("#"))
                continue;
            Console.WriteLine("> " + line.Trim());
            if (cmd[0] == "quit")
                break;
            Command(cmd);
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>Starts the score server, installs the game as its Android build, loads its scene and runs the first frame.</summary>
    public static void Launch(GameID game)
    {
        // The server keeps scores.txt in the persistent data path, so user ids and best scores
        // carry over from one run to the next in that folder.
        var server = new ScoreServer(Application.persistentDataPath);
        WWW.hostMap["service.example"] = server.Address;
        // Platform, resolution and package name are all set before BuildScene, so they are already
        // in place when the first root is activated.
        Application.platform = RuntimePlatform.Android;
        Screen.SetResolution(1280, 720);
        // This is the value PBAndroidUtils.PBgetPackageName hands back to the game.
        com.unity3d.player.UnityPlayer.packageName = BundleID(game);

        BuildScene(game);
        // Roots become active in creation order, GameGlobal first and the scenery last. The
        // Prefabs holder is not among them and stays inactive.
        foreach (GameObject root in roots)
            root.SetActive(true);
        Engine.Step();
    }

    /// <summary>
    /// Arguments are read with float.Parse in the current culture. A missing argument, or one that
    /// is not a number, throws an exception that nothing catches, ending the program.
    /// </summary>
    static void Command(string[] cmd)
    {
        switch (cmd[0])
        {
            case "wait": Engine.Run(float.Parse(cmd[1])); break;
            case "tap": Engine.Tap(float.Parse(cmd[1]), float.Parse(cmd[2])); break;
            case "pause": Engine.Pause(float.Parse(cmd[1])); break;
            case "turn": Engine.Turn(); break;
            case "show": Engine.Describe().ForEach(l => Console.WriteLine("  " + l)); break;
            case "click":
                GameObject go = GameObject.Find(cmd[1]);
                // "did nothing" is printed when Find returns null or when UICamera.Click drops the
                // press. Click drops it when there is no UI camera or it is disabled, when the
                // control is inactive in the hierarchy, or when the control's layer is outside the
                // receiver mask.
                if (go == null || !UICamera.Click(go))
                    Console.WriteLine("click on " + cmd[1] + " did nothing");
                break;
            default: Console.WriteLine("commands: wait S | tap X Y | click NAME | pause S | turn | show | quit"); break;
        }
    }

    /// <summary>
    /// Any value but AmmofreeShoot gives the junk yard id. The same string becomes both the
    /// player's package name and PBProjectProperties.appBundleID.
    /// </summary>
    static string BundleID(GameID game)
    {
        return game == GameID.AmmofreeShoot ? "com.samplegames.ammofreeshoot" : "com.samplegames.junkyardshoot";
    }

    /// <summary>A scene object: a root is built inactive and activated after the whole scene is set up.</summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        // A parentless object is deactivated and recorded in roots. A child instead copies its
        // parent's layer as it is at this moment, so a layer set on the parent later does not
        // reach children already made. The position is set after parenting, so it is local to the
        // parent, or the world position for a root.
        var go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            go.transform.parent = parent.transform;
            go.layer = parent.layer;
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The setter runs straight after AddComponent, while every root is still inactive, so fields
    /// are in place before any component is activated.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    static Renderer Art(GameObject go, Color color)
    {
        return Add<Renderer>(go, r => r.material = new Material(go.name) { color = color });
    }

    static BoxCollider Box(GameObject go, float w, float h, float d = 1, bool trigger = false)
    {
        return Add<BoxCollider>(go, b => { b.size = new Vector3(w, h, d); b.isTrigger = trigger; });
    }

    static UILabel Label(string name, GameObject parent, string text = "")
    {
        return Add<UILabel>(Make(name, parent), l => l.text = text);
    }

    /// <summary>
    /// The click calls method on target by reflection through EventDelegate, which looks for a
    /// parameterless instance method of exactly that name. A name that matches nothing throws only
    /// when the button is first clicked.
    /// </summary>
    static UIButton Button(string name, GameObject parent, MonoBehaviour target, string method)
    {
        GameObject go = Make(name, parent);
        Add<UISprite>(go, s => s.spriteName = name);
        return Add<UIButton>(go, b => b.onClick.Add(new EventDelegate(target, method)));
    }

    static UIToggle Toggle(string name, GameObject parent, MonoBehaviour target, string method)
    {
        return Add<UIToggle>(Make(name, parent), t => t.onChange.Add(new EventDelegate(target, method)));
    }

    /// <summary>A target prefab: a box collider, a rigidbody, a renderer and a MeshExploder.</summary>
    static GameObject Target(string name, TargetType type, float w, float h, Color color)
    {
        // The target is made under the inactive Prefabs holder, so it is only a template. Its
        // ShooterTarget type is set before the collider, rigidbody, renderer and exploder are
        // added.
        GameObject go = Make(name, prefabs);
        Add<ShooterTarget>(go, t => t.type = type);
        Box(go, w, h);
        Add<Rigidbody>(go);
        Art(go, color);
        Add<MeshExploder>(go);
        return go;
    }

    static void BuildScene(GameID game)
    {
        bool ammofree = game == GameID.AmmofreeShoot;
        // Achievement names come from the chosen game's enum, and the two arrays built from them
        // below keep that enum order. A member named X becomes "[id]X" in achievementIDs and
        // "CgkI_X" in gplayAchievements.
        string[] achievements = ammofree ? Enum.GetNames(typeof(ShooterGamePanel.achievements)) : Enum.GetNames(typeof(ShooterGamePanel.JY_achievements));
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        GameObject global = Make("GameGlobal");
        Add<PBProjectProperties>(global, p =>
        {
            p.hasAds = true;
            p.bannersEnabled = true;
            p.appTitle = ammofree ? "Ammo-free Shoot" : "Junk Yard Shoot";
            p.appBundleID = BundleID(game);
            p.companyName = "Purple Sample Games LLC";
            p.amazonAppID = PBProjectProperties.andriodAmazonAppIDDefault;
            p.androidAdMobBannerID = PBProjectProperties.androidAdMobIDDefault;
            p.androidAdMobInterstitialID = PBProjectProperties.androidAdMobID_InterstitialDefault;
            p.andGA_TrackerID = "UA-0000000-1";
            p.bundleVersion = "1.0.0";
            p.bundleVersionCode = 1;
        });
        GameGlobal gameGlobal = Add<GameGlobal>(global, g =>
        {
            g.removeAdToken = "[id]removeads";
            g.PBLeaderboardPrefix = "com.samplegames";
            g.leaderboardIDs = new[] { "[id]highscore" };
            g.ascLeaderboardIDs = string.Empty;
            g.gplayLeaderboards = new[] { "CgkI_highscore" };
            g.achievementIDs = achievements.Select(a => "[id]" + a).ToArray();
            g.gplayAchievements = achievements.Select(a => "CgkI_" + a).ToArray();
            g.additionalPurchaseTokens = new string[0];
        });

        Add<AudioManager>(Make("AudioManager"), a => a.m_sfxList = new[] { "chime", "shoot", "reload", "explode", "noammo", "ricochet" }.Select(n => new AudioClip(n)).ToList());
        GameObject music = Make("MusicManager");
        AudioSource player = Add<AudioSource>(music, s => s.clip = new AudioClip("theme"));
        Add<MusicManager>(music, m => { m.musicPlayer = player; m.m_musicList = new List<AudioClip> { player.clip }; });

        // The main camera sits 10 units back. For the junk yard it is raised to y 3, and an
        // orthographic size of 10 instead of 8 shows a larger area.
        GameObject cam = Make("Main Camera", null, 0, ammofree ? 0 : 3, -10);
        cam.tag = "MainCamera";
        Add<Camera>(cam, c => c.orthographicSize = ammofree ? 8 : 10);

        // The NGUI root, its camera and the controls.
        GameObject ui = Make("UI Root");
        // The layer must be set here, before the UI camera and controls are made, because each
        // child copies its parent's layer only at the moment Make creates it.
        ui.layer = UILayer;
        GameObject uiCam = Make("UI Camera", ui);
        Add<Camera>(uiCam, c => { c.depth = 1; c.cullingMask = 1 << UILayer; });
        // UICamera adds itself to UICamera.list in Awake, and host clicks go through the first
        // camera in that list. This one therefore takes clicks only once the UI root is active.
        Add<UICamera>(uiCam);

        GameObject panelObject = Make("ShooterGamePanel");
        // The panel is added directly and wired much later. It has to exist first because the
        // title and results buttons name it as their click target.
        ShooterGamePanel panel = panelObject.AddComponent<ShooterGamePanel>();
        UILabel title = Label("Title", ui);
        Button("StartButton", title.gameObject, panel, "StartGame");
        UIButton removeAds = Button("RemoveAdsButton", title.gameObject, gameGlobal, "removeAdTapped");
        UIButton restore = Button("RestoreButton", title.gameObject, gameGlobal, "restorePurchaseTapped");
        Button("LeaderboardButton", title.gameObject, gameGlobal, "GameCenterTapped");
        Button("AchievementsButton", title.gameObject, gameGlobal, "ShowAchievementsTapped");
        Button("FacebookShareButton", title.gameObject, gameGlobal, "shareOnFacebookTapped");
        Button("FacebookPageButton", title.gameObject, gameGlobal, "showFacebookPage");
        Add<HideButtonOnMetro>(Button("AllAppsButton", title.gameObject, gameGlobal, "ShowAllAppsTapped").gameObject);
        gameGlobal.removeAdButton = removeAds;
        gameGlobal.restorePurchaseButton = restore;
        gameGlobal.audioToggleButton = Toggle("SoundToggle", ui, gameGlobal, "OnAudioChange");
        gameGlobal.musicToggleButton = Toggle("MusicToggle", ui, gameGlobal, "OnMusicChange");

        UILabel gameOver = Label("GameOver", ui, "GAME OVER");
        GameObject share = Make("ShareButton", gameOver.gameObject);
        Add<UISprite>(share, s => s.spriteName = "share");
        // The ShareButton component is added inside the click setter, so the delegate targets it
        // on the same object. Unlike Button, the sprite here is named share rather than after the
        // object.
        Add<UIButton>(share, b => b.onClick.Add(new EventDelegate(Add<ShareButton>(share), "ShareScreenShot")));
        Button("ResultsButton", gameOver.gameObject, panel, "ShowTitlePage");

        GameObject gcButton = Make("GameCenterButton", ui);
        Add<UISprite>(gcButton);
        Add<UIButton>(gcButton, b => b.onClick.Add(new EventDelegate(gameGlobal, "GameCenterTapped")));
        GameObject gpPanel = Make("GooglePlayPanel", gcButton);
        Add<GameCenterButton>(gcButton, b => { b.googlePlayPanel = Add<UIPanel>(gpPanel); b.goolePlayUsernameLabel = Label("GooglePlayName", gpPanel); });

        Add<HUDFPS>(Label("FPS", ui).gameObject);
        Add<DebugPanel>(Label("DebugPanel", ui, "debug panel").gameObject);
        Label("DebugInfo", ui, "debug info").gameObject.tag = "Debug";

        GameObject grid = Make("AmmoGrid", ui);
        UISprite icon = Add<UISprite>(Make("AmmoIcon", prefabs), s => s.spriteName = "bullet");
        GameObject manager = Make("ShooterTargetManager");
        ShooterTargetManager targets = Add<ShooterTargetManager>(manager);
        panel.thisGame = game;
        panel.targetManager = targets;
        panel.ammoGrid = Add<UIGrid>(grid);
        panel.ammoIconPrefab = icon;
        panel.gameTimeSprite = Add<UISprite>(Make("TimeBar", ui), s => s.spriteName = "timebar");
        panel.ammoTextLabel = Label("AmmoText", ui, " Ammo:");
        panel.scoreValue = Label("Score", ui);
        panel.bestValue = Label("Best", ui);
        panel.titleLabel = title;
        panel.gameOverLabel = gameOver;
        panel.finalScoreLabel = Label("FinalScore", gameOver.gameObject);
        panel.finalBestScoreLabel = Label("FinalBest", gameOver.gameObject);
        panel.finalStatsLabel = Label("FinalStats", gameOver.gameObject);
        panel.resultsTitleLabel = Label("ResultsTitle", gameOver.gameObject);

        Add<EffectManager>(Make("EffectManager"), e => e.effectObjects = new[] { "Dust", "Stars", "Flash", "Sparks" }
            .Select(n => { GameObject fx = Make(n, prefabs); Art(fx, Color.white); return fx; }).ToArray());

        GameObject star = Target("Star", TargetType.AmmoContainer, 0.3f, 0.3f, Color.yellow);
        targets.reloadPrefab = star;
        if (ammofree)
        {
            GameObject bird = Target("Bird", TargetType.Bird, 1, 1, Color.red);
            Add<Animator>(bird);
            Art(Make("BirdBody", bird), Color.red);
            GameObject vertical = Target("VerticalBird", TargetType.VerticalBird, 1, 1, Color.blue);
            // Kinematic, so gravity and physics forces do not move this bird.
            vertical.rigidbody.isKinematic = true;
            Add<MoveVerticalBird>(vertical, m => { m.yOffset = 1.5f; m.segmentTime = 1f; });
            targets.targetPrefabs = new[] { bird, bird, vertical };

            GameObject pipes = Make("Pipes", null, 0, 0, 1);
            panel.pipeHolder = pipes;
            // This builds two rows of four pipes, at y 6 and -6 and at x -8, -3, 3 and 8, under
            // the Pipes root at z 1. Names join the x and the row: x -8 in the upper row gives
            // Pipe-8Up, and x 3 in the lower row gives Pipe3Down.
            foreach (int row in new[] { 6, -6 })
            {
                GameObject rowObject = Make(row > 0 ? "UpperPipes" : "LowerPipes", pipes);
                foreach (int x in new[] { -8, -3, 3, 8 })
                    Art(Make("Pipe" + x + (row > 0 ? "Up" : "Down"), rowObject, x, row), Color.green);
            }
        }
        else
        {
            targets.targetPrefabs = new[] { Target("GreenBottle", TargetType.Normal, 1.2f, 2, Color.green), Target("BrownBottle", TargetType.Normal, 1.2f, 2, Color.red) };
            GameObject wall = Make("Wall", null, 0, 8, 8);
            Add<ShooterWall>(wall);
            Box(wall, 14, 4);
            Art(wall, Color.white);
            GameObject slots = Make("WallBottles", null, 0, 8, 5);
            panel.wallBottleTargets = slots;
            foreach (int x in new[] { -5, -2, 1, 4 })
                Art(Make("Slot" + x, slots, x, 0), Color.black);
        }

        // The floor box is 1 high, so its top lies half a unit above the centre: y -7 for ammofree
        // and -6 for junk yard.
        GameObject floor = Make("Floor", null, 0, ammofree ? -7.5f : -6.5f, 5);
        Add<ShooterFloor>(floor, f => f.sparkObject = Make("Spark", floor));
        Box(floor, 60, 1, 10);
        Art(floor, Color.black);
        GameObject catcher = Make("Catcher", null, 0, -16, 0);
        Add<ShooterTargetCatcher>(catcher);
        Box(catcher, 200, 4, 40, true);
        GameObject sign = Make("Sign", null, ammofree ? 11 : 14, -4, 3);
        sign.tag = "NotShootable";
        Box(sign, 3, 2);
        Art(sign, Color.white);

        // Scenery.
        GameObject cloud = Make("Cloud", null, -10, 6, 9);
        // Rect(-16, 0, 32, 10) spans x -16 to 16 and y 0 to 10. The cloud starts inside it at
        // (-10, 6).
        Add<MoveWithWrap>(cloud, m => { m.velocity = new Vector2(1, 0); m.validRegion = new Rect(-16, 0, 32, 10); });
        Art(cloud, Color.white);
        GameObject can = Make("TinCan", null, 0, -5, 9);
        // Rect(-12, -6, 24, 4) spans x -12 to 12 and y -6 to -2, so the can's start at (0, -5)
        // lies inside it.
        Add<MoveWithBounce>(can, m => { m.initialDirection = new Vector3(3, 0, 0); m.validRegion = new Rect(-12, -6, 24, 4); m.initialDelay = 1; });
        Art(can, Color.white);
        Add<SlowRotate>(Make("Sun", null, 12, 6, 9), s => s.rotateSpeed = new Vector3(0, 0, 20));
        Add<PBLineRenderer>(Make("PowerLine", null), l =>
        {
            l.initialMat = new Material("wire") { color = Color.black };
            l._lineStart = new Vector2(-14, 4);
            l._lineEnd = new Vector2(14, 5);
            l._fadeOutTime = 5;
        });
    }
}

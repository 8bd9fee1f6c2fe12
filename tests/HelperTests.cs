/*
 * Exercises the static PBInfo helpers and a few game types directly inside the scene that
 * Scene.Load starts once per test process. Tests share the "scene" collection, which runs them one
 * after another, because they read and write the same statics: the last screen orientation, the
 * screen size, a camera's rect and the global orientation handler. Tests that change a static put
 * it back in a finally block, so later tests see the launch values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("scene")]
public class HelperTests
{
    /// <summary>
    /// Load returns at once after its first call, so every test in the class shares the one
    /// launched scene and its statics.
    /// </summary>
    public HelperTests() { Scene.Load(); }

    [Fact]
    public void KeyedFilesReadBackTheirLinesAndATamperedOneReadsEmpty()
    {
        // The path runs through a folder named sub that does not exist yet, so the write passes
        // only if WriteAllLines creates the missing folder.
        string path = Path.Combine(Directory.CreateTempSubdirectory("keyed").FullName, "sub", "saved.txt");
        byte[] key = { 7, 99, 201 };
        Assert.True(PBInfo.WriteAllLines(path, new[] { "alpha", "beta 2" }, key));
        Assert.Equal(new[] { "alpha", "beta 2" }, PBInfo.ReadAllLines(path, key));
        // A different key yields an empty array, not null or garbled lines.
        Assert.Equal(new string[0], PBInfo.ReadAllLines(path, new byte[] { 1 }));
        byte[] bytes = File.ReadAllBytes(path);
        // Flipping one bit inside the stored bytes must make the keyed read come back empty, as
        // for a wrong key.
        bytes[6] ^= 1;
        File.WriteAllBytes(path, bytes);
        Assert.Empty(PBInfo.ReadAllLines(path, key));
        // Without a key the same helpers write and read plain lines, overwriting the tampered
        // file.
        Assert.True(PBInfo.WriteAllLines(path, new[] { "plain" }));
        Assert.Equal(new[] { "plain" }, PBInfo.ReadAllLines(path));
        // A missing file gives null, which tells it apart from an unreadable file that gives an
        // empty array.
        Assert.Null(PBInfo.ReadAllLines(path + ".missing", key));
    }

    [Fact]
    public void StringHelpersSplitJoinAndEncode()
    {
        // An empty field between two commas parses as 0, the default for int.
        Assert.Equal(new[] { 1, 2, 0, 4 }, PBInfo.ArrayFromString<int>("1,2,,4", ','));
        // With a length of 3 and a fill value of 9, the two parsed values are padded to three.
        Assert.Equal(new[] { 1, 2, 9 }, PBInfo.ArrayFromString<int>("1,2", ',', 3, 9));
        Assert.Equal("1;2;3", PBInfo.StringFromArray(new[] { 1, 2, 3 }, ';'));
        // A quoted field keeps the separator inside it, and its quotes are dropped.
        Assert.Equal(new[] { "a", "b,c", "d" }, PBInfo.splitQuotedString("a,\"b,c\",d", ','));
        Assert.Equal(new[] { "x", "", "y z" }, PBInfo.splitQuotedString("x,,\"y z\"", ','));
        // The key repeats over the text: a^a gives 00, c^` gives 03, and the third char wraps back
        // to the key's first char, so a^a gives 00 again.
        Assert.Equal("000300", PBInfo.BytesToHexString(PBInfo.XorStringWithKey("aca", "a`")));
        Assert.Equal("ab9Z", PBInfo.AlphaNumericOnly("a-b_9!Z"));
        // ClampOffset wraps into 0 to 1: 1.25 loses its whole part to become 0.25, and -0.25 wraps
        // up to 0.75.
        Assert.Equal(0.25f, PBInfo.ClampOffset(1.25f));
        Assert.Equal(0.75f, PBInfo.ClampOffset(-0.25f));
        // 12345678901 is beyond int range, so this checks the long parser keeps every digit.
        Assert.True(PBInfo.ConvertStringToLong("12345678901", out long l) && l == 12345678901);
        // A failed int parse leaves the out value at 0.
        Assert.False(PBInfo.ConvertStringToInt("12x", out int i));
        Assert.Equal(0, i);
    }

    [Fact]
    public void ListTimeAndVersionHelpers()
    {
        var list = Enumerable.Range(0, 20).ToList();
        // Sorting after the shuffle must give back 0 to 19, so the shuffle only reorders and
        // neither loses nor repeats items.
        PBInfo.Shuffle(list);
        Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(x => x));

        var parent = new GameObject("parent");
        var child = new GameObject("child");
        child.transform.parent = parent.transform;
        new GameObject("grandchild").transform.parent = child.transform;
        var other = new GameObject("other");
        // child is parent's only direct child, hence index 0; an object outside the hierarchy
        // gives -1.
        Assert.Equal(0, PBInfo.IndexOfChild(parent.transform, child.transform));
        Assert.Equal(-1, PBInfo.IndexOfChild(parent.transform, other.transform));
        PBInfo.DestoryAllChildren(parent.transform);
        // The removal shows only after one engine frame, so the test steps before checking; a
        // destroyed Unity object then compares equal to null.
        Engine.Step();
        Assert.Equal(0, parent.transform.childCount);
        Assert.True(child == null);

        // CurrentFileTimeUTC(-30) stamps thirty seconds ago, so the elapsed seconds read back fall
        // between 30 and 31.
        Assert.InRange(PBInfo.secondsSinceFileTimeUTC(PBInfo.CurrentFileTimeUTC(-30)), 30, 31);
        // An unparsable stamp gives -1 seconds, while an unparsable date gives a minute count
        // above a million.
        Assert.Equal(-1, PBInfo.secondsSinceFileTimeUTC("not a time"));
        Assert.True(PBInfo.minutesSinceDateString("not a date") > 1e6);
        // A round-trip date string ninety minutes old reads back as 89 to 91 minutes.
        Assert.InRange(PBInfo.minutesSinceDateString(DateTime.UtcNow.AddMinutes(-90).ToString("o")), 89, 91);
        // The scene reports Android 4.4.2, the string restored in finally below, so 4.4 compares
        // as older (1) and 5 as newer (-1).
        Assert.Equal(1, PBInfo.CompareOSVersion("4.4"));
        Assert.Equal(-1, PBInfo.CompareOSVersion("5"));
        Assert.Equal("4.4.2", PBInfo.GetOSVersion());
        // Version 10 against 9.1 checks that the parts compare as numbers; compared as text, 10
        // would sort before 9.1.
        SystemInfo.operatingSystem = "Android OS 10 / API-29";
        try { Assert.Equal(1, PBInfo.CompareOSVersion("9.1")); }
        finally { SystemInfo.operatingSystem = "Android OS 4.4.2 / API-19"; }
    }

    [Fact]
    public void OrientationChangesAreThoseBetweenPortraitAndLandscape()
    {
        // lastOrientation is a shared static, so it is saved here and restored, with the screen
        // size, in finally.
        ScreenOrientation saved = PBInfo.lastOrientation;
        try
        {
            // On the 1280x720 landscape screen a last orientation of portrait counts as a change,
            // while another landscape one does not.
            PBInfo.lastOrientation = ScreenOrientation.Portrait;
            Assert.True(PBInfo.DidOrientationChange());
            PBInfo.lastOrientation = ScreenOrientation.LandscapeRight;
            Assert.False(PBInfo.DidOrientationChange());
            // An Unknown last orientation never counts as a change in these checks.
            PBInfo.lastOrientation = ScreenOrientation.Unknown;
            Assert.False(PBInfo.DidOrientationChange());
            // After Engine.Turn the expectations flip, landscape left now counts as a change and
            // upside-down portrait does not, so the screen is then portrait.
            Engine.Turn();
            PBInfo.lastOrientation = ScreenOrientation.LandscapeLeft;
            Assert.True(PBInfo.DidOrientationChange());
            PBInfo.lastOrientation = ScreenOrientation.PortraitUpsideDown;
            Assert.False(PBInfo.DidOrientationChange());
        }
        finally
        {
            // The turn changed the resolution, so the landscape 1280x720 the other tests expect is
            // set back.
            Screen.SetResolution(1280, 720);
            PBInfo.lastOrientation = saved;
        }
    }

    [Fact]
    public void AdSpaceIsTakenFromCamerasExceptTheSkippedLayerAndNoAdAdjust()
    {
        var go = new GameObject("cam");
        Camera cam = go.AddComponent<Camera>();
        cam.enabled = false;
        // On a 720-pixel-high screen the banner's height is taken off the bottom: the rect starts
        // at adHeight/720 and keeps the rest of the height.
        PBInfo.adjustCameraForAdSpace(cam, false);
        Assert.Equal(1f - AdManager.adHeight / 720f, cam.rect.height, 4);
        Assert.Equal(AdManager.adHeight / 720f, cam.rect.y, 4);
        cam.rect = new Rect(0, 0, 1, 1);
        go.layer = 8;
        // Neither this call, on a camera in the skipped layer 8, nor the next, on a camera tagged
        // NoAdAdjust, may shrink the rect reset above, so the one height check at the end covers
        // both.
        PBInfo.adjustCameraForAdSpace(cam, true, 8);
        go.layer = 0;
        go.tag = "NoAdAdjust";
        PBInfo.adjustCameraForAdSpace(cam, true);
        Assert.Equal(1f, cam.rect.height);
        UnityEngine.Object.Destroy(go);
    }

    [Fact]
    public void ASecondGlobalDestroyedLeavesTheGlobalOrientationHandler()
    {
        // A second GameGlobal is made and destroyed; once the destroy has happened, the shared
        // onOrientationChanged delegate must still hold a GameGlobal method, so losing a duplicate
        // leaves the launched one subscribed.
        UnityEngine.Object.Destroy(new GameObject("second").AddComponent<GameGlobal>().gameObject);
        Engine.Step();
        Assert.Contains(PBInfo.onOrientationChanged.GetInvocationList(), d => d.Method.DeclaringType == typeof(GameGlobal));
    }

    [Fact]
    public void PurchaseItemsConvertToUnibillTablesAndCompare()
    {
        var item = new PBPurchaseItem { token = "Com.Game.Coins", name = "Coins", description = "Some coins", purchaseType = PurchaseType.Consumable };
        Hashtable table = item.ToHashtable();
        // Keys carry an @ prefix; the id keeps its case, while the GooglePlay id inside the nested
        // platforms table is lowercased.
        Assert.Equal("Com.Game.Coins", table["@id"]);
        Assert.Equal("Consumable", table["@purchaseType"]);
        Assert.Equal("com.game.coins", ((Hashtable)((Hashtable)table["platforms"])["GooglePlay"])["GooglePlay.Id"]);
        // A copy made by the copy constructor matches the original's table; a changed purchase
        // type or an empty table does not.
        Assert.True(new PBPurchaseItem(item).CompareHashTable(table));
        item.purchaseType = PurchaseType.NonConsumable;
        Assert.False(item.CompareHashTable(table));
        Assert.False(item.CompareHashTable(new Hashtable()));
        // PurchaseInfo's ToString lists the price as "price => value".
        Assert.Contains("price => 0.99", new PurchaseInfo("0.99", "d", "c").ToString());
    }
}

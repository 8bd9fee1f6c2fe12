/*
 * Builds single MonoBehaviour components in a freshly loaded scene and advances the engine to
 * check them. The components cover scenery movement, the FPS label colour, line fading, sound
 * playback and event tracking. Make creates each component on an inactive GameObject, applies the
 * test settings, then activates it, so Unity's Awake and OnEnable see those values. Engine.Step
 * and Engine.Run advance time frame by frame or over a span, and Scene.Printed captures what an
 * action prints.
 */
using UnityEngine;
using Xunit;

[Collection("scene")]
public class WidgetTests
{
    /// <summary>
    /// xUnit creates a new instance per test, so the scene is reloaded before each one. The scene
    /// collection keeps these tests from running in parallel with the others in it.
    /// </summary>
    public WidgetTests() { Scene.Load(); }

    static T Make<T>(System.Action<T> set) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name + "Test");
        // Deactivating before AddComponent delays Awake and OnEnable until set has run.
        go.SetActive(false);
        T c = go.AddComponent<T>();
        set(c);
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void SceneryMovesWrapsBouncesAndTurns()
    {
        // The region spans -1 to 1. The wrap mover is at the right edge 1 after the first step and
        // wrapped to -1 after the second.
        var wrap = Make<MoveWithWrap>(m => { m.velocity = new Vector2(60, 0); m.validRegion = new Rect(-1, -1, 2, 2); });
        // Because of its 0.01 delay, the bounce mover stays at 0 for the first step. It then
        // reaches the top edge 1 and stays there with its direction flipped to -60, and is back at
        // 0 one step later.
        var bounce = Make<MoveWithBounce>(m => { m.initialDirection = new Vector3(0, 60, 0); m.validRegion = new Rect(-1, -1, 2, 2); m.initialDelay = 0.01f; });
        var rotate = Make<SlowRotate>(m => m.rotateSpeed = new Vector3(0, 0, 30));
        Engine.Step();
        Assert.Equal(1f, wrap.transform.localPosition.x, 3);
        Assert.Equal(0f, bounce.transform.localPosition.y);
        Engine.Step();
        Assert.Equal(-1f, wrap.transform.localPosition.x);
        Assert.Equal(1f, bounce.transform.localPosition.y, 3);
        Engine.Step();
        Assert.Equal(1f, bounce.transform.localPosition.y);
        Assert.Equal(-60f, bounce.initialDirection.y);
        Engine.Step();
        Assert.Equal(0f, bounce.transform.localPosition.y, 3);
        // This Run tops time up to half a second in total, so rotating 30 degrees per second about
        // z gives 15.
        Engine.Run(0.5f - 4 * Engine.FrameTime);
        Assert.Equal(15f, rotate.transform.rotation.eulerAngles.z, 2);
    }

    [Fact]
    public void VerticalBirdSlidesInHoldsThenRetreatsAndIsRemoved()
    {
        // With yOffset 2 and segmentTime 0.5, the bird starts at -2, is at -1 after 0.25 s, then
        // holds at 0. It is near -1 half a second later, and after 0.3 s more it is destroyed,
        // which Unity's == reports as null.
        var bird = Make<MoveVerticalBird>(m => { m.yOffset = 2; m.segmentTime = 0.5f; });
        Engine.Step();
        Assert.Equal(-2f, bird.transform.localPosition.y, 3);
        Engine.Run(0.25f);
        Assert.Equal(-1f, bird.transform.localPosition.y, 1);
        Engine.Run(0.5f);
        Assert.Equal(0f, bird.transform.localPosition.y, 3);
        Engine.Run(0.5f);
        Assert.InRange(bird.transform.localPosition.y, -1.1f, -0.9f);
        Engine.Run(0.3f);
        Assert.True(bird == null);
    }

    [Fact]
    public void FpsLabelIsRedYellowOrGreenByFrameRate()
    {
        var fps = Make<HUDFPS>(h => h.gameObject.AddComponent<UILabel>());
        UILabel label = fps.GetComponent<UILabel>();
        // Three 0.2-second frames give 5 FPS, which shows red. After 0.6 s of normal frames the
        // label is green. Then 24 frames of 0.05 s, which is 20 FPS, turn it yellow.
        for (int i = 0; i < 3; i++)
            Engine.Step(0.2f);
        Assert.Equal("5.00 FPS", label.text);
        Assert.Equal(Color.red, label.color);
        Engine.Run(0.6f);
        Assert.Equal(Color.green, label.color);
        for (int i = 0; i < 24; i++)
            Engine.Step(0.05f);
        Assert.Equal(Color.yellow, label.color);
    }

    [Fact]
    public void LineRendererDrawsItsLineAndFadesOut()
    {
        // Halfway through the one-second fade the alpha is 0.5, and past its end it is 0.00.
        Make<PBLineRenderer>(l => { l.initialMat = new Material("test") { color = Color.white }; l._lineStart = new Vector2(1, 2); l._lineEnd = new Vector2(1, 6); l._fadeOutTime = 1; });
        Engine.Run(0.5f);
        Assert.Contains("mesh line from (1.0, 2.0) to (1.0, 6.0) alpha 0.5", Scene.Screen());
        Engine.Run(0.6f);
        Assert.Contains("mesh line from (1.0, 2.0) to (1.0, 6.0) alpha 0.00", Scene.Screen());
        // A line renderer with nothing set must not throw while it is created.
        Assert.DoesNotContain("Exception", Scene.Printed(() => Make<PBLineRenderer>(l => { })));
    }

    [Fact]
    public void EffectsPlayNowOrDelayedUnlessMutedAndMusicPausesWhenMuted()
    {
        var clip = new AudioClip("bang");
        Assert.Contains("sound: bang at volume 0.50", Scene.Printed(() => AudioManager.PlaySFX(clip, 0.5f)));
        Assert.Contains("sound: reload", Scene.Printed(() => AudioManager.PlaySFX(2)));
        // The third argument delays the sound: nothing plays within the first 0.4 s, and it has
        // played by 0.6 s.
        Assert.DoesNotContain("bang", Scene.Printed(() => { AudioManager.PlaySFX(clip, 1, 0.5f); Engine.Run(0.4f); }));
        Assert.Contains("sound: bang", Scene.Printed(() => Engine.Run(0.2f)));
        AudioManager.MuteAudio = true;
        // With MuteAudio set, neither the clip overload nor the index overload plays. The flag is
        // static, so it is cleared again before the next checks.
        Assert.DoesNotContain("sound", Scene.Printed(() => { AudioManager.PlaySFX(clip); AudioManager.PlaySFX(1); }));
        AudioManager.MuteAudio = false;
        // Setting MusicManager.MuteAudio pauses the theme, and clearing it resumes playing.
        Assert.Contains("music: theme paused", Scene.Printed(() => MusicManager.MuteAudio = true));
        Assert.Contains("music: theme playing", Scene.Printed(() => MusicManager.MuteAudio = false));
    }

    [Fact]
    public void EventsGoToTheTrackerAndToastsShow()
    {
        Assert.Contains("tracker UA-0000000-1: LevelSuccess", Scene.Printed(() => PBInfo.LogEvent(PBInfo.LEVEL_SUCCESS)));
        Assert.Contains("tracker UA-0000000-2: screen", Scene.Printed(() => PBInfo.ReportScreen("UA-0000000-2", "screen")));
        // An empty tracker id sends nothing: the captured output is exactly empty.
        Assert.Equal("", Scene.Printed(() => PBInfo.ReportScreen("", "screen")));
        Assert.Contains("tracker UA-1 event: c/a/l/3", Scene.Printed(() => PBInfo.ReportEvent("UA-1", "c", "a", "l", 3)));
        Assert.Contains("toast: Saved", Scene.Printed(() => PBInfo.DisplayToastMessage("Saved")));
    }
}

/*
 * Xunit tests drive the game through text commands passed to Host.Execute and then check object
 * state, UI labels, PlayerPrefs and the console output. GameTest sets up each test: it captures
 * Console output and resets the engine loop and the game's static settings. GameplayTests play
 * whole scenes (hangar 1, races 3 and 4, intro 0) through gaze, joystick, tap and drag commands.
 * RuleTests call game classes directly or pin one rule with prepared state. Parallel runs are
 * switched off because every test shares the same static engine state and the redirected Console.
 */
using System;
using System.IO;
using System.Linq;
using SoundLibs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Xunit builds a new instance for each test, so this constructor runs before every test and each
/// starts from the same state.
/// </summary>
public abstract class GameTest
{
    /// <summary>
    /// Collects everything the game writes to Console, such as the "scene N" lines and the
    /// "Analytics ..." lines that tests search through Out().
    /// </summary>
    readonly StringWriter o = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(o);
        // Loop.Reset clears all objects, routines, invokes, PlayerPrefs and input, and reseeds
        // Random. The statics set on the next lines are not touched by it, so they are set here to
        // stop one test's car, sound flags or level from carrying over into the next.
        Loop.Reset();
        PlayerData.ActiveCar = 0;
        SoundSettings.Sound = SoundSettings.Music = true;
        GameSettings._TrafficType = TrafficType.OneWay;
        GameSettings._CurrentLevel = LevelName.Arizona;
    }

    protected static void Run(params string[] lines) { foreach (string l in lines) Host.Execute(l); }
    /// <summary>
    /// Picks among all objects with this name, active ones first (false sorts before true), and
    /// gives null when there is none, which lets tests assert that an object is gone.
    /// </summary>
    protected static GameObject Obj(string name) => Host.FindAll(name).OrderBy(g => !g.activeInHierarchy).FirstOrDefault();
    protected string Out() => o.ToString();
    protected static string Txt(string name) => Obj(name).GetComponent<Text>().text;
    protected static T C<T>(string name) => Obj(name).GetComponent<T>();
    /// <summary>
    /// One joystick push: the axis is held for 0.1 s, then released for 0.1 s so that the next push
    /// counts as a new one.
    /// </summary>
    protected static void Joy(int d) => Run("axis Horizontal " + d, "wait 0.1", "axis Horizontal 0", "wait 0.1");
    /// <summary>
    /// Exactly one of Cars0..Cars2 must be active; Single throws if none or several are.
    /// </summary>
    protected static int ActiveCar() => Enumerable.Range(0, 3).Single(i => Obj("Cars" + i).activeSelf);
    /// <summary>
    /// Lists the clip of each AudioSource on the object, with "+" added when it is playing, e.g. {
    /// "ambient+", "click+" }.
    /// </summary>
    protected static string[] Clips(string name) => Obj(name).GetComponents<AudioSource>().Select(a => a.clip.name + (a.isPlaying ? "+" : "")).ToArray();
}

public class GameplayTests : GameTest
{
    [Fact]
    public void HangarCarChoiceByGazeAndJoystickWrapsRound()
    {
        // A best score of 1500 passes the 1000 needed for car 1 (PlayerData.UnlockScore), and the
        // hangar label shows it as "Score: 1500".
        PlayerPrefs.SetInt("RHiScore", 1500);
        Host.Start(1);
        Run("look _CAR_NEXT", "wait 3");
        Assert.Equal(1, ActiveCar());
        Assert.Equal("Score: 1500", Txt("labelScore"));
        // Pushes to the left step down and wrap: 1 → 0 → 2; the push to the right then wraps 2 →
        // 0.
        Joy(-1);
        Joy(-1);
        Assert.Equal(2, ActiveCar());
        Joy(1);
        Assert.Equal(0, ActiveCar());
    }

    [Fact]
    public void RaceButtonFadesAndLoadsMapAndRace()
    {
        Host.Start(1);
        // At 2.5 s the fade is halfway and no race scene has loaded yet; 0.6 s later scene 3 has
        // loaded, the StartRace line is written, and scene 2 has loaded after it, in that order.
        Run("look _RACE", "wait 2.5");
        Assert.InRange(C<CanvasGroup>("ScreenSaver").alpha, 0.3f, 0.7f);
        Assert.DoesNotContain("scene 3", Out());
        Run("wait 0.6");
        Assert.Contains("scene 3\nAnalytics StartRace Car=0 Trace=Arizona\nscene 2\n", Out());
        Assert.NotNull(Obj("HUD"));
        Assert.Null(Obj("_RACE"));
    }

    [Fact]
    public void SoundAndMusicSwitchesInHangarAndPauseMenu()
    {
        Host.Start(1);
        // Gazing 3 s at each switch turns it off, stores 0 under RSound and RMusic and swaps both
        // sprites to their "off" images.
        Run("look _SOUND_SWITCH", "wait 3", "look _MUSIC_SWITCH", "wait 3");
        Assert.Equal(0, PlayerPrefs.GetInt("RSound"));
        Assert.Equal(0, PlayerPrefs.GetInt("RMusic"));
        Assert.Equal("sound_off", C<Image>("_SOUND_SWITCH").sprite.name);
        Assert.Equal("music_off", C<Image>("_MUSIC_SWITCH").sprite.name);
        // In the race that follows, the car's engine source is muted and the race sound object
        // plays nothing.
        Run("look _RACE", "wait 8");
        Assert.True(C<AudioSource>("Cars0").mute);
        Assert.Empty(Clips("Race_Sound"));
        // A tap opens the pause menu, where turning music back on stores 1 and restarts the
        // looping ambient clip.
        Run("tap", "wait 0.1", "look _MUSIC_SWITCH", "wait 3");
        Assert.Equal(1, PlayerPrefs.GetInt("RMusic"));
        Assert.Equal("music_on", C<Image>("_MUSIC_SWITCH").sprite.name);
        Assert.Equal(new[] { "ambient+" }, Clips("Race_Sound"));
    }

    [Fact]
    public void GazeButtonFillsFiresSwellsAndShrinks()
    {
        var got = new System.Collections.Generic.List<ButtonActionType>();
        Action<ButtonActionType> h = got.Add;
        Host.Start(1);
        // ButtonAction.OnButtonActivate is reached through the type, so the handler is removed
        // again before the asserts, which keeps it from firing in later tests.
        ButtonAction.OnButtonActivate += h;
        Transform b = Obj("_MUSIC_SWITCH").transform;
        // After 1 s of gaze the button has grown to 1.1 but has not fired yet; it fires between 2
        // and 2.1 s, and 0.6 s after the gaze moves away it is back to scale 1.
        Run("look _MUSIC_SWITCH", "wait 1");
        Assert.Equal(1.1f, b.localScale.x, 3);
        Assert.Empty(got);
        Run("wait 1.1", "look WilndmillAnimation", "wait 0.6");
        Assert.Equal(1f, b.localScale.x, 3);
        // A joystick push to the left is raised through the same event as _CAR_PREVIOS, after the
        // gaze action.
        Joy(-1);
        ButtonAction.OnButtonActivate -= h;
        Assert.Equal(new[] { ButtonActionType._MUSIC_SWITCH, ButtonActionType._CAR_PREVIOS }, got);
    }

    [Fact]
    public void HangarCameraDragTurnsThenAutoRotatesInDragDirection()
    {
        Host.Start(1);
        // Dragging by -200 turns the camera to a yaw between 180° and 350°; after 6 s more it
        // keeps spinning on its own in that direction at an angular velocity of about -0.05.
        Run("wait 0.1", "drag -200", "wait 0.5");
        Transform cam = Obj("MainCamera").transform;
        Assert.InRange(cam.eulerAngles.y, 180f, 350f);
        Run("wait 6");
        Assert.InRange(cam.GetComponent<Rigidbody>().angularVelocity.y, -0.06f, -0.04f);
    }

    [Fact]
    public void HangarAnimationsRun()
    {
        Host.Start(1);
        // After 2.2 s each hangar animation has moved its object away from the start pose; the
        // windmill reads exactly 316° about z.
        Run("wait 2.2");
        Assert.InRange(Obj("Turntable").transform.eulerAngles.y, 1f, 359f);
        Assert.Equal(316f, Obj("WilndmillAnimation").transform.eulerAngles.z, 0);
        Assert.NotEqual(0f, Obj("Screw").transform.eulerAngles.z);
        Assert.Equal(0.44f, C<Renderer>("VolumeLightOffset").material.mainTextureOffset.y, 1);
        Assert.Equal(0.17f, C<LensFlare>("Effects_Danger").brightness, 2);
        Assert.True(C<ParticleSystem>("Sparks").isPlaying);
        Assert.Equal(-1.5f, C<TextureBias>("TextureBias").txt.mipMapBias);
        Assert.NotEqual(0.5f, Obj("Cars0").transform.position.y, 3);
    }

    [Fact]
    public void RaceStartShowsChosenCarAndCountsDown()
    {
        // Car 1 was chosen in the hangar, so the race shows Cars1 only.
        PlayerData.ActiveCar = 1;
        Host.Start(3);
        // A Vertical axis of -1 is throttle here: the countdown shows 3 right after the start, 2 a
        // second later, and "GO!!!" at 3.1 s.
        Run("axis Vertical -1", "wait 0.1");
        Assert.Equal(1, ActiveCar());
        Assert.True(Obj("BotsGenerator").activeSelf);
        Assert.Equal("3", Txt("labelStartGame"));
        Assert.InRange(C<CanvasGroup>("ScreenSaver").alpha, 0.8f, 0.99f);
        Run("wait 1");
        Assert.Equal("2", Txt("labelStartGame"));
        Run("wait 2");
        Assert.Equal("GO!!!", Txt("labelStartGame"));
        Assert.False(Obj("objScreenSaver").activeSelf);
        // The car waits at z = -7 until the countdown ends and has moved forward one second later,
        // when the StartGame object is already off.
        Assert.Equal(-7f, Obj("Cars1").transform.position.z);
        Run("wait 1");
        Assert.False(Obj("StartGame").activeSelf);
        Assert.True(Obj("Cars1").transform.position.z > -7f);
    }

    [Fact]
    public void DrivingSpeedScoreSteeringAndEnginePitch()
    {
        Host.Start(3);
        // After 9 s at full throttle, car 0 is at its top speed of 200 with full health and an
        // engine pitch of 1.5.
        Run("axis Vertical -1", "wait 9");
        Assert.Equal("200", Txt("labelSpeed"));
        Assert.Equal("100", Txt("labelHealth"));
        Assert.Equal(1.5f, C<AudioSource>("Cars0").pitch, 3);
        // Vertical +1 brakes: a second later the speed reads 40 and the pitch, checked at the end,
        // has dropped to 0.7.
        Run("axis Vertical 1", "wait 1");
        Assert.Equal("40", Txt("labelSpeed"));
        string score = Txt("labelScore"), dist = Txt("labelDistanceMeter");
        Assert.True(int.Parse(score) > 0);
        // During one second of steering left at that speed the score label stays the same while
        // the distance still grows, and the car body moves to between -6.5 and -5 across the road.
        Run("axis Horizontal -1", "wait 1");
        Assert.Equal(score, Txt("labelScore"));
        Assert.True(int.Parse(Txt("labelDistanceMeter")) > int.Parse(dist));
        Assert.InRange(Obj("CarMesh").transform.localPosition.x, -6.5f, -5f);
        Assert.Equal(0.7f, C<AudioSource>("Cars0").pitch, 2);
    }

    [Fact]
    public void EndlessRoadFreesPartsBehindAndChainsPartsAhead()
    {
        Host.Start(3);
        // After 25 s the first road part has been freed (tagged "free" and switched off), and the
        // part carrying the car is "busy".
        Run("axis Vertical -1", "wait 25");
        Assert.Equal("free", Obj("CurrentRoad").tag);
        Assert.False(Obj("CurrentRoad").activeSelf);
        Transform on = Obj("Cars0").transform.parent;
        Assert.Equal("busy", on.tag);
        Vector3 end = on.FindChild("Finish").position;
        // Some busy road part starts where the car's part ends (at its Finish child), so the road
        // chains ahead without a gap.
        Assert.Contains(Host.FindAll("Road*").Where(g => g.tag == "busy"), g => (g.transform.position - end).magnitude < 0.01f);
        // The car's Direct equals the direction DirectBuilder gives for the tag of the RoadChecker
        // on the car's current part.
        Assert.Equal(new DirectBuilder().GetDirect(on.FindChild("RoadChecker").tag), C<ControllerCar>("Cars0").Direct);
        Assert.True(int.Parse(Txt("labelDistanceMeter")) > 900);
    }

    [Fact]
    public void TrafficRunsAheadInLanesAndReturnsToPool()
    {
        Host.Start(3);
        // After 12 s, 4 or 5 bots drive ahead of the car, and 1 to 5 inactive bots lie more than
        // 12 units behind it, returned to the pool.
        Run("axis Vertical -1", "wait 12");
        var bots = Host.FindAll("bot*");
        var live = bots.Where(b => b.activeInHierarchy).ToList();
        float z = Obj("Cars0").transform.position.z;
        Assert.InRange(live.Count, 4, 5);
        Assert.InRange(bots.Count(b => !b.activeSelf && b.transform.position.z < z - 12), 1, 5);
        // Bots get more than one colour; each drives forward (one-way traffic) at 50 to 89 in one
        // of the four lanes -6.5, -2.2, 2.2, 6.5.
        Assert.True(live.Select(b => b.GetComponent<Bot>().VisualPart.GetComponent<Renderer>().material.color).Distinct().Count() > 1);
        foreach (GameObject b in live)
        {
            Bot bot = b.GetComponent<Bot>();
            Assert.False(bot.isReverse);
            Assert.InRange(bot.BotSpeed, 50, 89);
            Assert.True(b.transform.position.z > z);
            Assert.Contains(bot.VisualPart.transform.localPosition.x, new[] { -6.5f, -2.2f, 2.2f, 6.5f });
        }
    }

    [Fact]
    public void CrashShowsEffectsAndGameOverWindowWithBestMarks()
    {
        // a lane change at top speed runs head-on into a bot about 5 s later
        Host.Start(3);
        // Timing: 5 s of full throttle, 0.44 s of half steer to the right, then 5.2 s straight on
        // before the crash.
        Run("axis Vertical -1", "wait 5", "axis Horizontal 0.5", "wait 0.44", "axis Horizontal 0", "wait 5.2");
        // Right after the crash the health is 0, sparks and the crash sound play, and the
        // explosion is still off; it appears 1.5 s later with smoke, before the game over window.
        Assert.Equal("0", Txt("labelHealth"));
        Assert.True(C<ParticleSystem>("SpartksTrail").isPlaying);
        Assert.Contains("crash+", Clips("Race_Sound"));
        Assert.False(Obj("Explosion").activeSelf);
        Run("wait 1.5");
        Assert.True(Obj("Explosion").activeSelf && C<ParticleSystem>("CrashSmoke").isPlaying);
        Assert.False(Obj("GameOverObj").activeSelf);
        // The game over window is shown 7 s later. This is the first race with empty PlayerPrefs,
        // so the run's distance and score also become the stored bests and both "best" marks are
        // shown.
        Run("wait 7");
        string d = Txt("labelDistanceMeter"), s = Txt("labelScore");
        Assert.True(Obj("GameOverObj").activeInHierarchy);
        Assert.Equal(new[] { d, d, s, s }, new[] { Txt("GameDistance"), Txt("HiDistance"), Txt("GameScore"), Txt("HiScore") });
        Assert.Equal(int.Parse(d), PlayerPrefs.GetInt("RHiDistance"));
        Assert.Equal(int.Parse(s), PlayerPrefs.GetInt("RHiScore"));
        Assert.True(Obj("BestDistance").activeSelf && Obj("BestScore").activeSelf);
        Assert.Contains("Analytics GameOver Car=0 Trace=Arizona Dist=" + d + " Score=" + s, Out());
        // Back in the hangar the label shows the newly stored best score.
        Run("look btnToHangar", "wait 4");
        Assert.Equal("Score: " + s, Txt("labelScore"));
    }

    [Fact]
    public void PauseStopsRaceSwitchesCameraAndResumesAfterCountdown()
    {
        // Camera 1 (the floating one) is stored as the choice before the race starts.
        PlayerPrefs.SetInt("ActiveCamera", 1);
        Host.Start(3);
        // A tap pauses: the pause menu and its cursor come up, every race camera is off, and the
        // stored camera's button is enlarged to 1.1.
        Run("wait 5", "tap", "wait 0.5");
        Assert.True(Obj("PauseMenu").activeSelf && Obj("PauseUICursor").activeSelf);
        Assert.DoesNotContain(Host.FindAll("Cameras*"), c => c.activeSelf);
        Assert.Equal(1.1f, Obj("_SwitchCamera_Float").transform.localScale.x, 3);
        float z = Obj("Cars0").transform.position.z;
        // Choosing the hood camera stores 2 and shrinks the floating camera's button to 0.8, while
        // the car stays exactly where it was.
        Run("look _SwitchCamera_Hood", "wait 3");
        Assert.Equal(z, Obj("Cars0").transform.position.z);
        Assert.Equal(2, PlayerPrefs.GetInt("ActiveCamera"));
        Assert.Equal(0.8f, Obj("_SwitchCamera_Float").transform.localScale.x, 3);
        // Continue closes the menu, turns on Cameras2 and restarts the countdown from 3; the car
        // only moves again once it ends, checked 4.5 s later.
        Run("look _ROAD_CONTINUE", "wait 2.5");
        Assert.False(Obj("PauseMenu").activeSelf);
        Assert.True(Obj("Cameras2").activeSelf);
        Assert.Equal("3", Txt("labelStartGame"));
        Assert.Equal(z, Obj("Cars0").transform.position.z);
        Run("wait 4.5");
        Assert.True(Obj("Cars0").transform.position.z > z);
    }

    [Fact]
    public void ChaseCameraFollowsCarAndFloatingCameraFollowsBody()
    {
        Host.Start(3);
        // The car drives 6 s, steers left at half for 0.5 s, then goes straight for 1 s.
        Run("axis Vertical -1", "wait 6", "axis Horizontal -0.5", "wait 0.5", "axis Horizontal 0", "wait 1");
        Transform car = Obj("Cars0").transform, top = Obj("CameraTop").transform;
        // The top camera sits one unit behind the car (position minus forward) and points at it
        // within about 1°.
        Assert.True((top.position - (car.position - car.forward)).magnitude < 0.01f);
        Assert.True(Vector3.Dot(top.forward, (car.position - top.position).normalized) > 0.9998f);
        float x = Obj("CarMesh").transform.localPosition.x;
        Assert.True(x < -1f);
        // The floating camera's parent follows the car body's sideways x (to 0.1), while the
        // parent of Cameras0 stays at x = 0.
        Assert.Equal(x, Obj("Cameras1").transform.parent.localPosition.x, 1);
        Assert.Equal(0f, Obj("Cameras0").transform.parent.localPosition.x);
    }

    [Fact]
    public void PauseMenuRestartsSameMapAndLeavesToHangar()
    {
        // Scene 4 gives the CityNight map; restarting from the pause menu writes a second
        // StartRace line for it followed by another load of scene 2.
        Host.Start(4);
        Run("wait 5", "tap", "wait 0.1", "look _ROAD_RESTART", "wait 4");
        Assert.Equal(2, Out().Split("Analytics StartRace Car=0 Trace=CityNight\nscene 2\n").Length - 1);
        Assert.Equal("3", Txt("labelStartGame"));
        // Leaving for the hangar loads scene 1 last, and its label reads "Score: 0" because the
        // race was never finished and no best score was stored.
        Run("wait 5", "tap", "wait 0.1", "look _ROAD_TOHANGAR", "wait 4");
        Assert.EndsWith("scene 1\n", Out());
        Assert.Equal("Score: 0", Txt("labelScore"));
    }

    [Fact]
    public void RaceAmbientLoopsAndTapClicks()
    {
        Host.Start(3);
        Run("wait 5");
        // The ambient clip plays in a loop on Race_Sound from the start.
        Assert.Equal(new[] { "ambient+" }, Clips("Race_Sound"));
        Assert.True(C<AudioSource>("Race_Sound").loop);
        // The first tap adds a playing click; after a second tap 0.5 s later the list is
        // unchanged, so no further source has been added.
        Run("tap");
        Assert.Equal(new[] { "ambient+", "click+" }, Clips("Race_Sound"));
        Run("wait 0.5", "tap");
        Assert.Equal(new[] { "ambient+", "click+" }, Clips("Race_Sound"));
    }

    [Fact]
    public void IntroPlaysAtOneAndAHalfAndReloads()
    {
        Host.Start(0);
        // At 1 s cubes2 is near x = 0 and cubes0 is still at -2; by 7.9 s all four cubes are at x
        // = 2.
        Run("wait 1");
        Assert.Equal(0f, Obj("cubes2").transform.position.x, 1);
        Assert.Equal(-2f, Obj("cubes0").transform.position.x);
        Run("wait 6.9");
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(2f, Obj("cubes" + i).transform.position.x, 2));
        // Up to that point "scene 0" has been written once, for the first load; the animation
        // plays at speed 1.5, and by 8.1 s the scene has loaded a second time.
        Assert.Single(Out().Split("scene 0").Skip(1));
        Assert.True(C<Animation>("anim").isPlaying);
        Assert.Equal(1.5f, C<Animation>("anim")["Take 001"].speed);
        Run("wait 0.2");
        Assert.Equal(2, Out().Split("scene 0").Length - 1);
    }

    [Fact]
    public void RoadEdgeCheckPrintsSide()
    {
        Host.Start(3);
        // Holding the head at (0, 0, 25) for 6 s prints LEFT and never RIGHT; turning it to (0, 0,
        // -25) then prints RIGHT.
        Run("head 0 0 25", "wait 6");
        Assert.Contains("LEFT", Out());
        Assert.DoesNotContain("RIGHT", Out());
        Run("head 0 0 -25", "wait 3");
        Assert.Contains("RIGHT", Out());
    }
}

public class RuleTests : GameTest
{
    [Fact]
    public void EventManagerCallsListenersOfTheBroadcastTypeUntilRemoved()
    {
        int a = 0, b = 0, n = 0;
        Callback<int> fa = v => a += v, fb = v => b += v;
        Callback fn = () => n++;
        // Two int listeners and one listener without an argument on another event.
        EventManager.AddListener(GameEvent._UpgradeCar, fa);
        EventManager.AddListener(GameEvent._UpgradeCar, fb);
        EventManager.AddListener(GameEvent._BuyGoldPack, fn);
        // Only the broadcast carrying an int reaches fa and fb; the broadcasts with a string or no
        // argument pass them by, so a = b = 2, and n = 1 from the plain event.
        EventManager.Broadcast(GameEvent._UpgradeCar, 2);
        EventManager.Broadcast(GameEvent._UpgradeCar, "x");
        EventManager.Broadcast(GameEvent._UpgradeCar);
        EventManager.Broadcast(GameEvent._BuyGoldPack);
        Assert.Equal((2, 2, 1), (a, b, n));
        // With fa removed, broadcasting 3 adds only to b (2 + 3 = 5); once all are removed, the
        // last broadcasts change nothing, giving (2, 5, 1).
        EventManager.RemoveListener(GameEvent._UpgradeCar, fa);
        EventManager.Broadcast(GameEvent._UpgradeCar, 3);
        EventManager.RemoveListener(GameEvent._UpgradeCar, fb);
        EventManager.RemoveListener(GameEvent._BuyGoldPack, fn);
        EventManager.Broadcast(GameEvent._UpgradeCar, 4);
        EventManager.Broadcast(GameEvent._BuyGoldPack);
        Assert.Equal((2, 5, 1), (a, b, n));
    }

    [Fact]
    public void PlayerDataWrapsRoundBothWays()
    {
        // With 3 cars, going down from 0 gives (-1 % 3 + 3) % 3 = 2, and going up from 2 gives (3
        // % 3 + 3) % 3 = 0.
        PlayerData.Init(3);
        PlayerData.ActiveCar--;
        Assert.Equal(2, PlayerData.ActiveCar);
        PlayerData.ActiveCar++;
        Assert.Equal(0, PlayerData.ActiveCar);
    }

    [Theory]
    [InlineData(999, "Arizona OneWay Arizona OneWay")]
    [InlineData(1000, "Arizona OneWay CityNight OneWay")]
    [InlineData(3000, "Arizona TwoWay CityNight OneWay")]
    public void StartRacePicksMapAndTrafficByHiScore(int score, string expected)
    {
        PlayerPrefs.SetInt("RHiScore", score);
        Host.Start(1);
        string got = "";
        for (int i = 0; i < 2; i++)
        {
            Run("look _RACE", "wait 3.1");
            got += " " + GameSettings._CurrentLevel + " " + GameSettings._TrafficType;
            // The last Analytics line written must name the same level that GameSettings now
            // holds.
            Assert.Contains("Trace=" + GameSettings._CurrentLevel, Out().Split('\n').Last(l => l.StartsWith("Analytics")));
            // Returns to the hangar before the second race.
            Run("load 1");
        }
        Assert.Equal(expected, got.Trim());
    }

    [Fact]
    public void HangarLocksCarsAboveHiScoreAndUnlocksOthers()
    {
        // A best of 1000 unlocks car 1 but not car 2, which needs 3000.
        PlayerPrefs.SetInt("RHiScore", 1000);
        Host.Start(1);
        Run("wait 0.1");
        Joy(1);
        // For the unlocked car the race button has its normal sprite, an enabled collider and no
        // description.
        Assert.Equal(("race", true, ""), (C<Image>("_RACE").sprite.name, C<BoxCollider>("_RACE").enabled, Txt("Description")));
        Joy(1);
        // For the locked car the button is greyed, its collider is off, so gaze cannot press it,
        // and the text names the 3000 needed.
        Assert.Equal(("race_locked", false, "Collect 3000 score to :\n-unlock car \n-unlock new drive mode"),
            (C<Image>("_RACE").sprite.name, C<BoxCollider>("_RACE").enabled, Txt("Description")));
        Joy(-1);
        Assert.Equal(("race", true, ""), (C<Image>("_RACE").sprite.name, C<BoxCollider>("_RACE").enabled, Txt("Description")));
    }

    [Fact]
    public void SoundLibReusesFreeSourcesAndPauses()
    {
        GameObject g = new GameObject("lib");
        SoundLib lib = new SoundLib(g, true);
        lib.AddClip(0, new AudioClip { name = "a", length = 1 });
        // A second play while the first 1-s clip still sounds adds a second AudioSource.
        lib.Play(0);
        lib.Play(0);
        Assert.Equal(2, g.GetComponents<AudioSource>().Length);
        Run("wait 1.1");
        // After 1.1 s both sources are free; Play returns 1 for this clip and reuses one of them,
        // so there are still two.
        Assert.Equal(1f, lib.Play(0));
        Assert.Equal(2, g.GetComponents<AudioSource>().Length);
        // Four more plays on top of the one still sounding leave five sources playing at once.
        for (int i = 0; i < 4; i++) lib.Play(0);
        Assert.Equal(5, g.GetComponents<AudioSource>().Count(a => a.isPlaying));
        Run("wait 1.1");
        // While paused, Play returns 0, and every source is muted and stopped.
        lib.PauseStatus(true);
        Assert.Equal(0f, lib.Play(0));
        Assert.All(g.GetComponents<AudioSource>(), a => Assert.True(a.mute && !a.isPlaying));
        // After unpausing, a play unmutes all sources but starts only one of them.
        lib.PauseStatus(false);
        lib.Play(0);
        Assert.All(g.GetComponents<AudioSource>(), a => Assert.False(a.mute));
        Assert.Single(g.GetComponents<AudioSource>(), a => a.isPlaying);
    }

    [Theory]
    [InlineData(1, 0, 15)]
    [InlineData(-1, 15, 0)]
    public void CarMoverAltitudeOnHills(float vertical, float start, float end)
    {
        // Each case checks two points with a fresh object and a fresh CarMover: with vertical 1
        // the height is 0 at z = 0 and 15 at z = 200, and with vertical -1 it is the other way
        // round.
        foreach (var (z, y) in new[] { (0f, start), (200f, end) })
        {
            Transform t = new GameObject("car").transform;
            t.localPosition = new Vector3(0, 0, z);
            new CarMover(t).Move(new Vector2(0, vertical), 0);
            Assert.Equal(y, t.localPosition.y, 3);
        }
    }

    [Fact]
    public void RoadGeneratorPutsDownAfterUpAndOnlyFreeParts()
    {
        // the test frees parts as the car does, keeping the last three busy
        Host.Start(3);
        Run("wait 0.2");
        RoadGenerator gen = C<RoadGenerator>("RoadGenerator");
        var busy = new System.Collections.Generic.List<Transform> { gen.CurrentRoad };
        // Each broadcast must pick a part that is not among the three kept busy, follow any RoadUp
        // with a RoadDown, and start where the previous part's Finish lies.
        for (int i = 0; i < 300; i++)
        {
            Transform prev = gen.CurrentRoad;
            EventManager.Broadcast(GameEvent._CreateNextRoadPart);
            Transform cur = gen.CurrentRoad;
            Assert.DoesNotContain(cur, busy);
            if (prev.name.StartsWith("RoadUp")) Assert.StartsWith("RoadDown", cur.name);
            Assert.True((cur.position - prev.FindChild("Finish").position).magnitude < 0.01f);
            busy.Add(cur);
            if (busy.Count > 3) { busy[0].tag = "free"; busy.RemoveAt(0); }
        }
    }

    [Theory]
    [InlineData(CarSide.Left, 200, 70)]
    [InlineData(CarSide.Forward, 194, 70)]
    [InlineData(CarSide.Back, 195, 0)]
    public void CarHealthAndCrashRules(CarSide side, float speed, float first)
    {
        // car 0: health 100, MaxSpeed 200; a head-on touch crashes from MaxSpeed - 5
        Host.Start(3);
        Run("wait 5");
        ControllerCar car = C<ControllerCar>("Cars0");
        int crashed = 0;
        Callback c = () => crashed++;
        EventManager.AddListener(GameEvent._CarCrashed, c);
        car.CarSpeed = speed;
        car.CarTouchWithBot(side);
        Assert.Equal(first, car.CurrentCarHealth);
        // The touch sound is heard only when the car survives the first touch.
        Assert.Equal(first > 0, Clips("Race_Sound").Contains("touch+"));
        while (car.CurrentCarHealth > 0) car.CarTouchWithBot(side);
        car.CarTouchWithBot(side);
        EventManager.RemoveListener(GameEvent._CarCrashed, c);
        Assert.Equal(1, crashed);
        Assert.Contains("crash+", Clips("Race_Sound"));
        Assert.True(C<ParticleSystem>("SpartksTrail").isPlaying);
    }

    [Fact]
    public void BotCountGrowsWithDistanceFromFourToNine()
    {
        // the car is switched off so that its CarDistance and CarSpeed drive the generator
        Host.Start(3);
        Run("wait 4.5");
        ControllerCar car = C<ControllerCar>("Cars0");
        car.enabled = false;
        car.CarSpeed = 200;
        // Per pair: distance 0 gives 4 active bots, 2500 gives 7 and 20000 gives 9, each counted
        // after 4 s so the generator has time to catch up.
        foreach (var (d, n) in new[] { (0f, 4), (2500f, 7), (20000f, 9) })
        {
            car.CarDistance = d;
            Run("wait 4");
            Assert.Equal(n, Host.FindAll("bot*").Count(b => b.activeSelf));
        }
    }

    [Fact]
    public void TwoWayTrafficKeepsForwardBotsRightAndOncomingLeft()
    {
        GameSettings._TrafficType = TrafficType.TwoWay;
        Host.Start(3);
        Run("axis Vertical -1", "wait 12");
        // After 12 s of two-way traffic both oncoming and forward bots are on the road.
        var live = Host.FindAll("bot*").Where(b => b.activeInHierarchy).Select(b => b.GetComponent<Bot>()).ToList();
        Assert.Contains(live, b => b.isReverse);
        Assert.Contains(live, b => !b.isReverse);
        foreach (Bot b in live)
        {
            // All bots use the local lanes 2.2 and 6.5; oncoming ones are turned 180° about y, so
            // the same local x lands on the other side and their world x comes out below 0.
            Assert.Contains(b.VisualPart.transform.localPosition.x, new[] { 2.2f, 6.5f });
            Assert.Equal(b.isReverse ? 180f : 0f, b.transform.localEulerAngles.y, 1);
            Assert.Equal(b.isReverse, b.VisualPart.transform.position.x < 0);
        }
    }

    [Fact]
    public void BotClosingOnAnotherSlowsBlinksAndChangesLane()
    {
        Host.Start(3);
        // With the throttle at 0 the player's car stays behind the test bots.
        Run("axis Vertical 0", "wait 5");
        Transform road = Obj("CurrentRoad").transform;
        Bot[] b = { C<Bot>("BotPrefabs0"), C<Bot>("BotPrefabs1"), C<Bot>("BotPrefabs2") };
        // Places bot i on the current road at local z, resets it with InitBot, then sets its speed
        // and its lane x.
        void Place(int i, float z, float x, float speed)
        {
            b[i].gameObject.SetActive(true);
            b[i].transform.SetParent(road);
            b[i].transform.localPosition = new Vector3(0, 0, z);
            b[i].InitBot(Vector2.zero);
            b[i].BotSpeed = speed;
            b[i].VisualPart.transform.localPosition = new Vector3(x, 0, 0);
        }
        // Bot 1 at speed 80, ten units behind bot 0 at speed 10 in lane -2.2, closes in: half a
        // second later it has slowed to 2.5 with brake lights and a turn signal on.
        Place(0, 100, -2.2f, 10);
        Place(1, 90, -2.2f, 80);
        Run("wait 0.5");
        BotMesh m = b[1].VisualPart.GetComponent<BotMesh>();
        Assert.Equal(2.5f, b[1].BotSpeed);
        Assert.True(m.Stops.activeSelf && m.Povorots.Any(p => p.activeSelf));
        // A second later it is back at 80 and in a neighbouring lane (-6.5 or 2.2, within 0.25),
        // while the slow bot 0 keeps its lane.
        Run("wait 1");
        Assert.Equal(80, b[1].BotSpeed);
        Assert.Contains(new[] { -6.5f, 2.2f }, x => Math.Abs(x - b[1].VisualPart.transform.localPosition.x) < 0.25f);
        Assert.Equal(-2.2f, b[0].VisualPart.transform.localPosition.x);

        // a bot alongside in the only lane to take keeps the slowed bot in its lane
        Place(0, 120, -6.5f, 10);
        Place(1, 110, -6.5f, 80);
        Place(2, 110, -2.2f, 80);
        Run("wait 1");
        Assert.Equal(2.5f, b[1].BotSpeed);
        Assert.Equal(-6.5f, b[1].VisualPart.transform.localPosition.x);

        // a bot pooled in the middle of a lane change comes back with its lights off and changes lanes again
        b[2].gameObject.SetActive(false);
        Place(0, 140, -6.5f, 10);
        Place(1, 130, -6.5f, 80);
        Run("wait 0.5");
        // Half a second in, bot 1 is partway between lanes.
        Assert.InRange(b[1].VisualPart.transform.localPosition.x, -6.4f, -3);
        b[1].gameObject.SetActive(false);
        Place(1, 130, -6.5f, 80);
        // Pooling and placing it again leaves the free-space checker, brake lights and both turn
        // signals off.
        Assert.DoesNotContain(new[] { m.FreeSpaceCheker.gameObject, m.Stops, m.Povorots[0], m.Povorots[1] }, g => g.activeSelf);
        Run("wait 1.5");
        // It then changes lanes again and reaches lane -2.2 within 1.5 s.
        Assert.InRange(b[1].VisualPart.transform.localPosition.x, -2.35f, -2.1f);
    }

    [Fact]
    public void GameOverKeepsHigherBestScoreWithoutBestMarks()
    {
        // The stored bests are higher than anything this short race can reach.
        PlayerPrefs.SetInt("RHiScore", 99999);
        PlayerPrefs.SetInt("RHiDistance", 88888);
        Host.Start(3);
        Run("wait 5");
        ControllerCar car = C<ControllerCar>("Cars0");
        car.CarSpeed = car.MaxSpeed;
        // A forward touch at MaxSpeed crashes the car at once, since it is above the MaxSpeed - 5
        // limit.
        car.CarTouchWithBot(CarSide.Forward);
        Run("wait 9");
        // The stored bests stay as they were and are shown as such, the run's own score is shown
        // beside them, neither "best" mark appears, and the reset button can be pressed.
        Assert.Equal((99999, 88888), (PlayerPrefs.GetInt("RHiScore"), PlayerPrefs.GetInt("RHiDistance")));
        Assert.Equal(("99999", "88888"), (Txt("HiScore"), Txt("HiDistance")));
        Assert.Equal(Txt("labelScore"), Txt("GameScore"));
        Assert.False(Obj("BestScore").activeSelf || Obj("BestDistance").activeSelf);
        Assert.True(Obj("btnReset").GetComponent<BoxCollider>().enabled);
    }
}

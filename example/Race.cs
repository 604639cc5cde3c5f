// Scene builders of the example host: race 2 (cars, traffic, cameras, HUD) and the maps 3 and 4 (road generator and parts).
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using T = ButtonActionType;
using S = Race_Sound.SoundClipType;

public static partial class Scenes
{
    /// <summary>
    /// Arc radius for L and R parts. A part is 200 long (Part calls Along(s, 200)), so its arc
    /// angle is 200 / R ≈ 0.785 rad, about 45 degrees.
    /// </summary>
    const float R = 254.648f;

    public static void Race()
    {
        Fader();
        Race_Sound snd = Go("Race_Sound").AddComponent<Race_Sound>();
        // Sc pairs each sound type with a clip of the given name and a length in seconds.
        snd.SoundClips = new[] { Sc(S._Click, "click", 0.3f), Sc(S._TouchCar, "touch", 1f), Sc(S._CrashCar, "crash", 2.5f) };
        snd.MusicClips = new[] { Sc(S._Ambient, "ambient", 60f) };
        SelectionRadial r = Radial();

        CameraCantroller cc = Go("ActiveCamera").AddComponent<CameraCantroller>();
        // The index order (0 top, 1 float, 2 hood) is the order CameraCantroller.SwitchCamera
        // activates. Each entry is the camera transform under its rig's pivot, not the rig itself.
        cc.Cameras = new[] { Rig(0, "CameraTop", false, V(0, 5, -9), 15), Rig(1, "CameraFloat", true, V(0, 2.5f, -6), 8), Rig(2, "CameraHood", true, V(0, 1.5f, 1.2f), 3) };
        // The game-over camera sits under the pivot of a rig at (100, 1000, 0), away from the
        // road. It starts inactive until SetGameOverCamera turns it on.
        Transform over = Go("pivot", Go("GameOverRig", null, V(100, 1000, 0)).transform).transform;
        cc.GameOverCamera = Go("GameOverCamera", over, default(Vector3), false).transform;

        int[] speed = { 200, 230, 260 };
        GameObject[] cars = new GameObject[3];
        // Car i gets speed 200/230/260, acceleration 5 - 0.5i, brake and handling 5 + i, and
        // health 100 + 30i. Car 2, for example, has 260, 4, 7, 7 and 160.
        for (int i = 0; i < 3; i++) cars[i] = Car(i, speed[i], 5 - i * 0.5f, 5 + i, 5 + i, 100 + i * 30);

        // Built inactive, so Unity holds back its components' Awake until something activates it.
        // A rigidbody without gravity is what lets its trigger box report contacts.
        GameObject gen = Go("BotsGenerator", null, V(0, 0, 0), false);
        gen.AddComponent<Rigidbody>().useGravity = false;
        Box(gen, 1, 1, 1);
        BotGenerator bg = gen.AddComponent<BotGenerator>();
        bg.BotPrefabs = new GameObject[10];
        // Ten bots, all parked and inactive; BotPrefab points at the first one's transform.
        for (int i = 0; i < 10; i++) bg.BotPrefabs[i] = MakeBot("BotPrefabs" + i);
        bg.BotPrefab = bg.BotPrefabs[0].transform;

        InitPlayerCar ip = Go("InitPlayerCar").AddComponent<InitPlayerCar>();
        ip.Cars = cars;
        ip.BotGenerator = gen;

        GameObject hud = Go("HUD");
        VR_HUDRoadCar h = hud.AddComponent<VR_HUDRoadCar>();
        h.VInput = hud.AddComponent<VRInput>();
        h.VRRaycasterCamera = hud.AddComponent<VREyeRaycaster>();
        // The gaze raycaster uses the camera index saved in PlayerPrefs, clamped to 0..2 so any
        // saved value picks a camera here. An unset key gives 0, the top camera.
        h.VRRaycasterCamera.m_Camera = cc.Cameras[Mathf.Clamp(PlayerPrefs.GetInt("ActiveCamera"), 0, 2)];
        h.ActiveCamera = cc;
        h.labelSpeed = Txt("labelSpeed", hud.transform);
        h.labelDistanceMeter = Txt("labelDistanceMeter", hud.transform);
        h.labelHealth = Txt("labelHealth", hud.transform);
        h.labelScore = Txt("labelScore", hud.transform);
        h.StartGame = Go("StartGame", hud.transform, default(Vector3), false);
        h.labelStartGame = Txt("labelStartGame", h.StartGame.transform);
        h.PauseUICursor = Go("PauseUICursor", null, default(Vector3), false);
        h.GameOverUICursor = Go("GameOverUICursor", null, default(Vector3), false);

        // the pause menu, far above the road, its buttons in front of the pause camera
        h.PauseMenu = Go("PauseMenu", null, V(0, 1000, 0), false);
        Transform pm = h.PauseMenu.transform;
        h.PauseCamera = Go("PauseCamera", pm).transform;
        // Buttons sit 5 in front of the pause camera at the menu origin, at height 1.5: continue
        // in the middle, to-hangar on the left, restart on the right.
        Btn(T._ROAD_CONTINUE, pm, V(0, 1.5f, 5), r);
        Btn(T._ROAD_TOHANGAR, pm, V(-2, 1.5f, 5), r);
        Btn(T._ROAD_RESTART, pm, V(2, 1.5f, 5), r);
        // The Image goes on the button's own object, so the shown sprite and the gaze target are
        // the same object. Each sprite array lists on first and off second.
        h.Sound = Btn(T._SOUND_SWITCH, pm, V(-1, 0, 5), r).gameObject.AddComponent<Image>();
        h.Music = Btn(T._MUSIC_SWITCH, pm, V(1, 0, 5), r).gameObject.AddComponent<Image>();
        h.SoundSprites = Sprites("sound_on", "sound_off");
        h.MusicSprites = Sprites("music_on", "music_off");
        T[] ct = { T._SwitchCamera_Top, T._SwitchCamera_Float, T._SwitchCamera_Hood };
        h.CameraSwitchButtons = new RectTransform[3];
        // Camera buttons sit at x -2, 0 and 2 in the order top, float, hood. The cast holds
        // because Btn creates its object with a RectTransform.
        for (int i = 0; i < 3; i++) h.CameraSwitchButtons[i] = (RectTransform)Btn(ct[i], pm, V(i * 2 - 2, -1.5f, 5), r).transform;

        // the game-over window: the HUD moves it onto the game-over camera; its contents in front of it
        h.GameOverObj = Go("GameOverObj", null, default(Vector3), false);
        Transform gw = h.GameOverObj.transform;
        // Each row is a transform 5 in front with its Text as a child: distance at y 3, best
        // distance at 2, score at 1 and best score at 0.
        h.LabelDistance = Go("LabelDistance", gw, V(0, 3, 5)).transform;
        h.GameDistance = Txt("GameDistance", h.LabelDistance);
        h.LabelHiDistance = Go("LabelHiDistance", gw, V(0, 2, 5)).transform;
        h.HiDistance = Txt("HiDistance", h.LabelHiDistance);
        h.LabelScore = Go("LabelScore", gw, V(0, 1, 5)).transform;
        h.GameScore = Txt("GameScore", h.LabelScore);
        h.LabelHiScore = Go("LabelHiScore", gw, V(0, 0, 5)).transform;
        h.HiScore = Txt("HiScore", h.LabelHiScore);
        // The best markers start inactive, to the right of the best-distance and best-score rows.
        h.BestDistance = Go("BestDistance", gw, V(2, 2, 5), false).transform;
        h.BestScore = Go("BestScore", gw, V(2, 0, 5), false).transform;
        // Named explicitly; with the default name it would share _ROAD_TOHANGAR with the
        // pause-menu button, and FindAll would return both. The same holds for btnReset.
        h.btnToHangar = Btn(T._ROAD_TOHANGAR, gw, V(-1.5f, -1.5f, 5), r, "btnToHangar").transform;
        h.btnReset = Btn(T._ROAD_RESTART, gw, V(1.5f, -1.5f, 5), r, "btnReset").transform;
    }

    static Race_Sound.SoundClip Sc(S type, string name, float length)
    {
        return new Race_Sound.SoundClip { ClipType = type, ClipName = Clip(name, length) };
    }

    // a follow-camera rig: Controller_Camera on the rig, the camera under its 'pivot'
    static Transform Rig(int i, string name, bool floating, Vector3 pivot, float pitch)
    {
        // The rig sits 2 ahead of the origin, and the pivot offset places the camera relative to
        // it, e.g. the top camera at (0, 5, -9) from the rig.
        Controller_Camera c = Go(name, null, V(0, 0, 2)).AddComponent<Controller_Camera>();
        c.FloatCamera = floating;
        c.CurrentCamera = Go("Cameras" + i, Go("pivot", c.transform, pivot).transform).transform;
        // Pitch in degrees about x, tilting the camera down by 15, 8 and 3 for top, float and
        // hood.
        c.CurrentCamera.localEulerAngles = V(pitch, 0, 0);
        return c.CurrentCamera;
    }

    // a player car (inactive) before the start road; the body with the detectors moves over the lanes; RoadPartChanger
    // runs ahead so the car takes the next part before CarForward's ChangeRoadMarker frees the part behind
    static GameObject Car(int i, int speed, float acc, float brk, float hand, float health)
    {
        // Built inactive at z -7; InitPlayerCar receives all three in Cars.
        GameObject car = Go("Cars" + i, null, V(0, 0, -7), false);
        CarParametrs p = car.AddComponent<CarParametrs>();
        p.CarID = i;
        p.CarSpeed = speed;
        p.CarAcceleration = acc;
        p.CarBreak = brk;
        p.CarHandling = hand;
        p.CarHealth = health;
        // No gravity. The rigidbody is what lets the trigger boxes on the car and its children
        // report contacts.
        car.AddComponent<Rigidbody>().useGravity = false;
        ControllerCar cc = car.AddComponent<ControllerCar>();
        cc.Audio = car.AddComponent<AudioSource>();
        cc.Audio.clip = Clip("engine", 2f);
        cc.Audio.loop = true;
        GameObject mesh = Go("CarMesh", car.transform);
        cc.CarMesh = mesh.transform;
        mesh.AddComponent<CarRoadChecker>();
        // The body box is 1.8 x 1.4 x 4, so it spans x ±0.9 and z ±2; the detectors below sit at
        // or just past those faces.
        Box(mesh, 1.8f, 1.4f, 4);
        Transform m = mesh.transform;
        // The forward and back boxes span z 1.9 to 2.5 and -2.5 to -1.9, and the side strips span
        // x -1.0 to -0.8 and 0.8 to 1.0 over a length of 3.4. RoadPartChanger hangs on the car
        // root, not the mesh, so it keeps to the root's line when the body moves.
        cc.SideCollisions = new[] {
            Det("CarForward", CarSide.Forward, m, V(0, 0, 2.2f), V(1.4f, 1.4f, 0.6f), cc),
            Det("CarLeft", CarSide.Left, m, V(-0.9f, 0, 0), V(0.2f, 1.4f, 3.4f), cc),
            Det("CarRight", CarSide.Right, m, V(0.9f, 0, 0), V(0.2f, 1.4f, 3.4f), cc),
            Det("CarBack", CarSide.Back, m, V(0, 0, -2.2f), V(1.4f, 1.4f, 0.6f), cc),
            Det("RoadPartChanger", CarSide.RoadPartChanger, car.transform, V(0, 0, 8.5f), V(1, 1.4f, 1), cc) };
        // A trigger 12 behind the car, 30 wide and 60 tall, wider than the 15 between a part's
        // side walls.
        Box(Go("BotsDestroyed", car.transform, V(0, 0, -12)), 30, 60, 2);
        GameOverCarEffects fx = car.AddComponent<GameOverCarEffects>();
        // The curve rises from 0 to 1.5 at 0.4 and falls back to 0 at 0.9.
        fx.FinalAnimation = new AnimationCurve(new[] { new Keyframe(0, 0), new Keyframe(0.4f, 1.5f), new Keyframe(0.9f, 0) });
        fx.CrashSmoke = Go("CrashSmoke", m).AddComponent<ParticleSystem>();
        fx.SpartksTrail = Go("SpartksTrail", m).AddComponent<ParticleSystem>();
        // Explosion starts inactive; the smoke and sparks are particle systems under the body.
        fx.Explosion = Go("Explosion", m, default(Vector3), false);
        return car;
    }

    static Car_CollisionDetector Det(string name, CarSide side, Transform parent, Vector3 pos, Vector3 size, ControllerCar car)
    {
        // Det places the box at pos in parent space; size is the box's full extent.
        GameObject g = Go(name, parent, pos);
        Box(g, size.x, size.y, size.z);
        Car_CollisionDetector d = g.AddComponent<Car_CollisionDetector>();
        d.Side = side;
        d.Car = car;
        return d;
    }

    // a pooled bot (inactive, parked): root with Bot; VisualPart with BotMesh, the Back box, the free-space checker, lights
    static GameObject MakeBot(string name)
    {
        // Parked 500 below and inactive, as pooled objects wait.
        GameObject b = Go(name, null, V(0, -500, 0), false);
        b.AddComponent<Rigidbody>().useGravity = false;
        Box(b, 1, 1.4f, 1);
        Bot bot = b.AddComponent<Bot>();
        // The visual part gets the body box and the looping engine audio; the root keeps a smaller
        // 1 x 1.4 x 1 box.
        GameObject v = bot.VisualPart = Go("VisualPart", b.transform);
        AudioSource a = v.AddComponent<AudioSource>();
        a.clip = Clip("bot_engine", 2f);
        a.loop = true;
        Box(v, 1.8f, 1.4f, 4);
        BotRandomColor rc = v.AddComponent<BotRandomColor>();
        rc.thisRenderer = v.AddComponent<Renderer>();
        // Colour choices given to BotRandomColor: red, blue, green and white.
        rc.Colors = new[] { new Color(1, 0, 0, 1), new Color(0, 0, 1, 1), new Color(0, 1, 0, 1), Color.white };
        GameObject back = Go("Back", v.transform, V(0, 0, -1));
        // The Back box covers z -2 to 0 relative to the visual part, on the BotColliders layer.
        back.layer = LayerMask.NameToLayer("BotColliders");
        Box(back, 1.8f, 1.4f, 2);
        BotMesh bm = v.AddComponent<BotMesh>();
        bm.BotController = bot;
        // The free-space checker starts inactive: a 0.8 x 1.4 x 2 box at the visual part's centre.
        bm.FreeSpaceCheker = Go("FreeSpaceCheker", v.transform, default(Vector3), false).AddComponent<BotFreeSpaceDetector>();
        Box(bm.FreeSpaceCheker.gameObject, 0.8f, 1.4f, 2);
        // Two inactive objects at the front, left and right (x ±1, z 2), and an inactive Stops
        // object at the rear (z -2).
        bm.Povorots = new[] { Go("Povorots0", v.transform, V(-1, 0, 2), false), Go("Povorots1", v.transform, V(1, 0, 2), false) };
        bm.Stops = Go("Stops", v.transform, V(0, 0, -2), false);
        return b;
    }

    // map scenes 3 and 4: RaceLoadControl and the road generator with its start road and pools
    public static void Map()
    {
        Go("RaceLoadControl").AddComponent<RaceLoadControl>();
        RoadGenerator g = Go("RoadGenerator").AddComponent<RoadGenerator>();
        // The start part is active at the origin and tagged busy; pooled parts wait 500 below,
        // inactive and tagged free.
        g.CurrentRoad = Part("CurrentRoad", 'F', true);
        // Kinds of the line pool, in order: left arc, straight, right arc, straight.
        g.RoadLine = new[] { Part("RoadLine0", 'L'), Part("RoadLine1", 'F'), Part("RoadLine2", 'R'), Part("RoadLine3", 'F') };
        g.RoadUp = new Transform[3];
        g.RoadDown = new Transform[3];
        // Three up parts and three down parts, all straight in plan, since only L and R bend.
        for (int i = 0; i < 3; i++) { g.RoadUp[i] = Part("RoadUp" + i, 'U'); g.RoadDown[i] = Part("RoadDown" + i, 'D'); }
    }

    // a point d along a part's centre line (s: -1 left arc, 1 right arc, 0 straight) and its heading
    static Vector3 Along(float s, float d, out Quaternion rot)
    {
        // Arc length d over radius R gives the angle a in radians. The heading turns by a about y,
        // to the left for s = -1.
        float a = d / R;
        rot = Quaternion.Euler(0, s * a * Mathf.Rad2Deg, 0);
        // Point on the arc from the part's start: x = s·R(1 - cos a), z = R·sin a. For d = 200: a
        // ≈ 0.785, x ≈ ±74.6, z ≈ 180.1, heading ±45°.
        return s == 0 ? V(0, 0, d) : V(s * R * (1 - (float)System.Math.Cos(a)), 0, R * Mathf.Sin(a));
    }

    static GameObject Marker(string name, Transform part, Vector3 pos, Quaternion rot, float w, float d, string tag = null)
    {
        // Raised 10 with a height of 60, so each marker spans y -20 to 40 relative to the part.
        GameObject m = Go(name, part, pos + V(0, 10, 0));
        m.transform.localRotation = rot;
        if (tag != null) m.tag = tag;
        Box(m, w, 60, d);
        return m;
    }

    // a road part: its frame starts at its start; kinds F, L, R, U, D
    static Transform Part(string name, char k, bool start = false)
    {
        GameObject p = Go(name, null, start ? Vector3.zero : V(0, -500, 0), start);
        p.tag = start ? "busy" : "free";
        Transform t = p.transform;
        float s = k == 'L' ? -1 : k == 'R' ? 1 : 0;
        string dir = k == 'L' ? "Left" : k == 'R' ? "Right" : k == 'U' ? "ForwardUP" : k == 'D' ? "ForwardDown" : "Forward";
        Quaternion q;
        // Inactive marker 1 past the start, handed to the part's RoadMarker.
        GameObject change = Marker("ChangeRoadMarker", t, V(0, 0, 1), Quaternion.identity, 30, 2);
        change.SetActive(false);
        // Tagged with the part's kind: Left, Right, ForwardUP, ForwardDown or Forward.
        Marker("RoadChecker", t, V(0, 0, 5), Quaternion.identity, 30, 2, dir);
        for (int i = 0; i < 8; i++)
        {
            // Eight 25-long wall pairs centred at 12.5, 37.5 … 187.5, each 7.5 to either side of
            // the centre line along the heading there. The 25.2 length overlaps the next wall by
            // 0.1 at each seam.
            Vector3 c = Along(s, 25 * i + 12.5f, out q);
            Marker("RoadLeft", t, c + q * V(-7.5f, 0, 0), q, 1, 25.2f);
            Marker("RoadRight", t, c + q * V(7.5f, 0, 0), q, 1, 25.2f);
        }
        Vector3 end = Along(s, 200, out q);
        // Six past the end along the end heading. On arcs the tag is the opposite turn, so a left
        // part gets Right.
        Marker("RoadCheckerReverse", t, end + q * V(0, 0, 6), q, 30, 2, s == 0 ? dir : s < 0 ? "Right" : "Left");
        // Finish holds the end position and heading, e.g. (±74.6, 0, 180.1) at ±45° on an arc.
        GameObject fin = Go("Finish", t, end);
        fin.transform.localRotation = q;
        RoadMarker rm = fin.AddComponent<RoadMarker>();
        // L, R and F parts all count as _Line.
        rm.RType = k == 'U' ? RoadType._Up : k == 'D' ? RoadType._Down : RoadType._Line;
        rm.ChangeRoadMarker = change;
        return t;
    }
}

// Scene builders of the example host (helpers, intro 0, hangar 1): the objects the scripts use, wired as a scene would be.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using T = ButtonActionType;

public static partial class Scenes
{
    static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

    /// <summary>
    /// Position and rotation are set after parenting, so pos is local to the parent, or world when
    /// there is none. An object built inactive gets its components while switched off, so Unity
    /// holds back their Awake until activation.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, Vector3 pos = default(Vector3), bool active = true, bool rect = false)
    {
        GameObject g = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) g.transform.SetParent(parent);
        g.transform.localPosition = pos;
        g.transform.localRotation = Quaternion.identity;
        if (!active) g.SetActive(false);
        return g;
    }

    /// <summary>
    /// A trigger by default; gaze buttons pass false for a solid box.
    /// </summary>
    static BoxCollider Box(GameObject g, float x, float y, float z, bool trigger = true)
    {
        BoxCollider b = g.AddComponent<BoxCollider>();
        b.size = V(x, y, z);
        b.isTrigger = trigger;
        return b;
    }

    /// <summary>
    /// Starts empty, so Show prints text="" until a script writes it.
    /// </summary>
    static Text Txt(string name, Transform parent) { Text t = Go(name, parent).AddComponent<Text>(); t.text = ""; return t; }
    /// <summary>
    /// Two named sprites; callers pass the on (or unlocked) name first.
    /// </summary>
    static Sprite[] Sprites(string a, string b) { return new[] { new Sprite { name = a }, new Sprite { name = b } }; }
    static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }

    // SceneFader (built first in each scene that has one): the screen saver is off until a fade
    static void Fader()
    {
        // The ScreenSaver's CanvasGroup sits under an inactive holder, so it stays hidden until
        // the holder is turned on.
        SceneFader f = Go("SceneFader").AddComponent<SceneFader>();
        f.objScreenSaver = Go("objScreenSaver", f.transform, default(Vector3), false);
        f.ScreenSaver = Go("ScreenSaver", f.objScreenSaver.transform).AddComponent<CanvasGroup>();
    }

    static SelectionRadial Radial() { return Go("m_SelectionRadial").AddComponent<SelectionRadial>(); }

    // a gaze button: VRInteractiveItem, a box and a ButtonAction named after its type, auto-clicked and animated
    static ButtonAction Btn(T type, Transform parent, Vector3 pos, SelectionRadial radial, string name = null)
    {
        // Named after the enum value unless a name is given. rect makes the transform a
        // RectTransform, which Race casts to.
        GameObject g = Go(name ?? type.ToString(), parent, pos, true, true);
        g.AddComponent<VRInteractiveItem>();
        Box(g, 1, 1, 0.2f, false);
        ButtonAction b = g.AddComponent<ButtonAction>();
        b.Btype = type;
        b.AutoClick = b.UseButtonAnimation = true;
        // m_SelectionRadial is a private instance field of ButtonAction, so it is set by
        // reflection.
        typeof(ButtonAction).GetField("m_SelectionRadial", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(b, radial);
        return b;
    }

    public static void Intro()
    {
        Animation a = Go("anim").AddComponent<Animation>();
        // A 12-long clip named Take 001, registered under its name and made the default clip.
        AnimationClip c = new AnimationClip { name = "Take 001", length = 12f };
        a.AddClip(c, c.name);
        a.clip = c;
        Go("TestResetIntro").AddComponent<TestResetIntro>().anim = a;
        TEST t = Go("TEST").AddComponent<TEST>();
        t.cubes = new Transform[4];
        // Four cubes stacked at x -2, z 8, with y at 0, 1.5, 3 and 4.5.
        for (int i = 0; i < 4; i++) t.cubes[i] = Go("cubes" + i, null, V(-2, i * 1.5f, 8)).transform;
    }

    public static void Hangar()
    {
        Fader();
        SelectionRadial r = Radial();
        // One object carries the hangar camera script, VRInput and the raycaster, whose camera is
        // this object's own transform.
        GameObject cam = Go("VInput");
        cam.AddComponent<HangarCamera_Controll>();
        VRInput input = cam.AddComponent<VRInput>();
        cam.AddComponent<VREyeRaycaster>().m_Camera = cam.transform;

        ButtonAction race = Btn(T._RACE, null, V(0, -1.5f, 5), r);
        Btn(T._CAR_NEXT, null, V(2.5f, 0, 5), r);
        Btn(T._CAR_PREVIOS, null, V(-2.5f, 0, 5), r);
        // The music button is on the right and the sound button on the left, 2 above the line of
        // the car buttons.
        ButtonAction music = Btn(T._MUSIC_SWITCH, null, V(1.2f, 2, 5), r), sound = Btn(T._SOUND_SWITCH, null, V(-1.2f, 2, 5), r);

        HangarSoundControll hs = Go("HangarSoundControll").AddComponent<HangarSoundControll>();
        hs.MusicSprites = Sprites("music_on", "music_off");
        hs.SoundSprites = Sprites("sound_on", "sound_off");
        hs.MusicButton = music.gameObject.AddComponent<Image>();
        hs.SoundButton = sound.gameObject.AddComponent<Image>();

        HangarScoreSystem ss = Go("ScoreSystem").AddComponent<HangarScoreSystem>();
        ss.labelScore = Txt("labelScore", ss.transform);
        ss.Description = Txt("Description", ss.transform);
        // The race button's Image and box collider go to the score system, along with the race and
        // race_locked sprites.
        ss.RaceButton = race.gameObject.AddComponent<Image>();
        ss.RaceButtonSprites = Sprites("race", "race_locked");
        ss.Collider = race.GetComponent<BoxCollider>();

        UIContoll ui = Go("UIContoll").AddComponent<UIContoll>();
        ui.VInput = input;
        ui.ScoreSystem = ss;
        GameObject table = Go("Turntable", null, V(0, 0, 12));
        table.AddComponent<Rigidbody>().useGravity = false;
        table.AddComponent<RotateCar>();
        ui.Cars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Three inactive cars at the same spot on the turntable, which stands 12 ahead.
            ui.Cars[i] = Go("Cars" + i, table.transform, V(0, 0.5f, 0), false);
            ui.Cars[i].AddComponent<HangarCarAnimation>();
        }

        Go("WilndmillAnimation", null, V(-30, 10, -30)).AddComponent<WilndmillAnimation>();
        Go("Screw", null, V(30, 5, -30)).AddComponent<Screw>();
        GameObject light = Go("VolumeLightOffset", null, V(0, 10, -20));
        light.AddComponent<Renderer>();
        light.AddComponent<VolumeLightOffset>();
        GameObject danger = Go("Effects_Danger", null, V(10, 3, -20));
        // Brightness 0.15, which Host prints as brightness=0.15.
        danger.AddComponent<LensFlare>().brightness = 0.15f;
        danger.AddComponent<Effects_Danger>();
        Effects_Sparks sp = Go("Effects_Sparks", null, V(-10, 1, -20)).AddComponent<Effects_Sparks>();
        sp.Sparks = Go("Sparks", sp.transform).AddComponent<ParticleSystem>();
        Go("TextureBias").AddComponent<TextureBias>().txt = new Texture { name = "hangar_floor" };
    }
}

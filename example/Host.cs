// The example host: registers the scene builders, runs the input-script commands and prints what the game shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.VR;
using VRStandardAssets.Utils;

public static class Host
{
    /// <summary>
    /// Name pattern, as FindAll takes it, of the object the gaze camera turns toward before each
    /// frame. Null, which Start sets, leaves the camera alone.
    /// </summary>
    static string look;
    /// <summary>
    /// Set by the first axis command, so Input.SetJoystickNames runs only once after each Start.
    /// </summary>
    static bool joystick;

    public static void Start(int scene)
    {
        // Builders indexed by scene number; scenes 3 and 4 both use the map builder.
        Action[] b = { Scenes.Intro, Scenes.Hangar, Scenes.Race, Scenes.Map, Scenes.Map };
        for (int i = 0; i < b.Length; i++)
        {
            // Copy of the index for the lambda. If the lambda captured i itself, every lambda
            // would see 5 after the loop, and b[5] is out of range.
            int n = i;
            SceneManager.Register(n, () => { Console.WriteLine("scene " + n); b[n](); });
        }
        look = null;
        joystick = false;
        // Scene numbers from 3 up are cast straight to LevelName before loading.
        if (scene >= 3) GameSettings._CurrentLevel = (LevelName)scene;
        SceneManager.LoadScene(scene);
    }

    public static void Execute(string line)
    {
        int c = line.IndexOf('#');
        if (c >= 0) line = line.Substring(0, c);
        // A null separator array splits on any whitespace, and empty entries are dropped, so blank
        // and comment-only lines return here.
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        switch (a[0])
        {
            // Seconds become 0.02 s frames. wait 1 runs 50 frames, and wait 0.03 rounds 1.5 to 2.
            // wait 0.01 gives 0.5, which rounds to even 0, so it runs no frame.
            case "wait": for (int i = Mathf.RoundToInt(F(a[1]) / 0.02f); i > 0; i--) Frame(); break;
            case "axis":
                if (!joystick) { joystick = true; Input.SetJoystickNames("Joystick"); }
                Input.SetAxis(a[1], F(a[2]));
                break;
            case "head": InputTracking.SetLocalRotation(VRNode.Head, Quaternion.Euler(F(a[1]), F(a[2]), F(a[3]))); break;
            case "look": look = a[1]; break;
            case "tap": Input.PressButton("Fire1"); Frame(); break;
            case "drag":
                Vector3 p = Input.mousePosition;
                Input.SetMouseButton(0, true);
                Frame();
                // drag 100: one frame pressed in place, then ten frames at +10, +20 … +100 pixels
                // on x from the start point, then one frame released, 12 frames in all.
                for (int i = 1; i <= 10; i++) { Input.mousePosition = p + new Vector3(F(a[1]) * i / 10f, 0, 0); Frame(); }
                Input.SetMouseButton(0, false);
                Frame();
                break;
            // Prints one line for each match, active or not.
            case "show": foreach (GameObject g in FindAll(a[1])) Console.WriteLine(Show(g)); break;
            case "load": SceneManager.LoadScene(int.Parse(a[1])); break;
            default: Console.WriteLine("unknown command: " + line.Trim()); break;
        }
    }

    // objects named so (a trailing * matches a prefix), active or not, in creation order
    public static List<GameObject> FindAll(string name)
    {
        bool pre = name.EndsWith("*");
        string n = name.TrimEnd('*');
        return Loop.Objects.Where(g => pre ? g.name.StartsWith(n, StringComparison.Ordinal) : g.name == n).ToList();
    }

    // one frame, with the gaze camera first turned toward the look target
    static void Frame()
    {
        if (look != null)
        {
            // Only an active target counts. The camera comes from the first active object with an
            // enabled VREyeRaycaster, in creation order, and it is turned only when both exist.
            GameObject t = FindAll(look).FirstOrDefault(g => g.activeInHierarchy);
            VREyeRaycaster r = Loop.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<VREyeRaycaster>())
                .FirstOrDefault(x => x != null && x.enabled);
            if (t != null && r != null && r.m_Camera != null) r.m_Camera.LookAt(t.transform.position);
        }
        Loop.Frame();
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static string N(float f)
    {
        float r = (float)Math.Round(f, 2);
        // Replaces the -0 that rounding gives for small negatives, so -0.001 prints 0.00 rather
        // than -0.00.
        if (r == 0) r = 0;
        return r.ToString("0.00", CultureInfo.InvariantCulture);
    }

    static string V(Vector3 v, bool angles = false)
    {
        float[] f = { v.x, v.y, v.z };
        // Angles that would print as 360.00 wrap to just below zero: 359.996 becomes -0.004, which
        // prints as 0.00.
        if (angles) for (int i = 0; i < 3; i++) if (Math.Round(f[i], 2) >= 360) f[i] -= 360;
        return "(" + N(f[0]) + ", " + N(f[1]) + ", " + N(f[2]) + ")";
    }

    static string Show(GameObject g)
    {
        // Fixed fields come first, then one group of fields for each component present on the
        // object; a missing component adds nothing.
        Transform t = g.transform;
        StringBuilder s = new StringBuilder(g.name);
        s.Append(" active=").Append(g.activeInHierarchy).Append(" tag=").Append(g.tag)
         .Append(" parent=").Append(t.parent != null ? t.parent.name : "-")
         .Append(" pos=").Append(V(t.position)).Append(" rot=").Append(V(t.eulerAngles, true));
        Text tx = g.GetComponent<Text>();
        // Newlines are escaped so each object stays on one output line.
        if (tx != null) s.Append(" text=\"").Append((tx.text ?? "").Replace("\n", "\\n")).Append('"');
        Image im = g.GetComponent<Image>();
        if (im != null) s.Append(" sprite=").Append(im.sprite != null ? im.sprite.name : "-");
        CanvasGroup cg = g.GetComponent<CanvasGroup>();
        if (cg != null) s.Append(" alpha=").Append(N(cg.alpha));
        foreach (AudioSource a in g.GetComponents<AudioSource>())
            s.Append(" audio=(").Append(a.clip != null ? a.clip.name : "-").Append(a.isPlaying ? " playing" : " stopped")
             .Append(a.mute ? " mute" : "").Append(" pitch=").Append(N(a.pitch)).Append(')');
        ParticleSystem ps = g.GetComponent<ParticleSystem>();
        if (ps != null) s.Append(" particles=").Append(ps.isPlaying ? "playing" : "stopped");
        Collider co = g.GetComponent<Collider>();
        if (co != null) s.Append(" collider=").Append(co.enabled ? "on" : "off");
        Renderer re = g.GetComponent<Renderer>();
        // Reads the colour of the renderer's material, in the order r, g, b, a.
        if (re != null) { Color k = re.material.color; s.Append(" color=(").Append(N(k.r)).Append(", ").Append(N(k.g)).Append(", ").Append(N(k.b)).Append(", ").Append(N(k.a)).Append(')'); }
        LensFlare lf = g.GetComponent<LensFlare>();
        if (lf != null) s.Append(" brightness=").Append(N(lf.brightness));
        return s.ToString();
    }
}

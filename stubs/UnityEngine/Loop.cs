// Stand-in for the Unity engine: the frame loop (the host's side), script messages, coroutines, invokes, time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class Time
{
    /// <summary>
    /// Loop.Frame sets this to frame × 0.02, so it advances by exactly 0.02 every frame (frame 50
    /// gives 1.0), unlike Unity, where it follows the time that has passed.
    /// </summary>
    public static float time { get; internal set; }
    /// <summary>
    /// Both are always 0.02 here, unlike Unity, where deltaTime is the measured length of the last
    /// frame and scripts may set fixedDeltaTime.
    /// </summary>
    public static float deltaTime => 0.02f;
    public static float fixedDeltaTime => 0.02f;
}

public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class WaitForFixedUpdate : YieldInstruction { }
public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator e;
    internal bool done;
    internal int kind, f, tick; // kind: 0 next frame, 1 seconds, 2 end of frame, 3 after the next physics step
    internal float until;
    internal Coroutine() { }
}
public class AsyncOperation : YieldInstruction { }

public static class Loop
{
    internal const int AWAKE = 0, ENABLE = 1, START = 2, FIXED = 3, UPDATE = 4, LATE = 5, DISABLE = 6, ENTER = 7, STAY = 8;
    static readonly string[] names = { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnDisable", "OnTriggerEnter", "OnTriggerStay" };
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<Collider> colliders = new List<Collider>();
    internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
    internal static readonly List<(int, LoadSceneMode)> pending = new List<(int, LoadSceneMode)>();
    static readonly List<Coroutine> routines = new List<Coroutine>();
    static readonly List<Inv> invokes = new List<Inv>();
    static readonly Dictionary<Type, MethodInfo[]> msgs = new Dictionary<Type, MethodInfo[]>();
    static readonly Dictionary<(Type, string), MethodInfo> found = new Dictionary<(Type, string), MethodInfo>();
    internal static bool building, busy;
    internal static int frame, tick;

    class Inv { public MonoBehaviour b; public string n; public float at; public int f; }

    public static IEnumerable<GameObject> Objects => objects;

    public static void Frame()
    {
        frame++;
        Time.time = frame * 0.02f;
        Input.Next();
        busy = true;
        try
        {
            for (bool more = true; more;)
            {
                more = false;
                for (int i = 0; i < behaviours.Count; i++)
                {
                    MonoBehaviour b = behaviours[i];
                    if (b.live && !b.started) { b.started = more = true; Send(b, START); }
                }
            }
            Phase(FIXED);
            Physics.Step();
            Resume(3);
            Phase(UPDATE);
            int n = invokes.Count;
            for (int i = 0; i < n; i++)
            {
                Inv v = invokes[i];
                if (v.b == null || v.f >= frame || Time.time < v.at - 1e-4f) continue;
                MonoBehaviour b = v.b;
                v.b = null;
                Call(b, Find(b.GetType(), v.n));
            }
            invokes.RemoveAll(v => v.b == null);
            Resume(0);
            Phase(LATE);
            Resume(2);
        }
        finally { busy = false; }
        Drain();
    }

    public static void Run(float seconds)
    {
        for (int i = Mathf.RoundToInt(seconds / 0.02f); i > 0; i--) Frame();
    }

    public static void Reset()
    {
        Unload(true);
        objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear();
        routines.Clear(); invokes.Clear(); pending.Clear();
        Physics.Clear(); PlayerPrefs.DeleteAll(); Input.Clear(); VR.InputTracking.Clear();
        frame = tick = 0;
        Time.time = 0;
        Random.InitState(12345);
        building = busy = false;
    }

    static void Phase(int m)
    {
        int n = behaviours.Count;
        for (int i = 0; i < n; i++)
        {
            MonoBehaviour b = behaviours[i];
            if (b.live && b.started && b.msg[m] != null) Send(b, m);
        }
    }

    internal static MethodInfo Find(Type t, string n)
    {
        if (found.TryGetValue((t, n), out MethodInfo m)) return m;
        int args = n.StartsWith("OnTrigger") ? 1 : 0;
        for (Type k = t; m == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
            foreach (MethodInfo x in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (x.Name == n && x.GetParameters().Length == args) { m = x; break; }
        return found[(t, n)] = m;
    }

    // a script's exception is written to standard error and the game goes on, as Unity logs it and goes on
    internal static object Call(MonoBehaviour b, MethodInfo m, object arg = null)
    {
        if (m == null) return null;
        try { return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null); }
        catch (Exception e) { Console.Error.WriteLine(e); return null; }
    }

    static void Send(MonoBehaviour b, int m)
    {
        if (Call(b, b.msg[m]) is IEnumerator e) Begin(b, e);
    }

    internal static void Trigger(Collider c, Collider other, int m)
    {
        List<Component> cs = c.go.comps;
        for (int i = 0; i < cs.Count; i++)
            if (cs[i] is MonoBehaviour b && b.msg[m] != null && c.go.activeInHierarchy) Call(b, b.msg[m], other);
    }

    internal static void Track(Component c)
    {
        if (c is MonoBehaviour b)
        {
            Type t = b.GetType();
            if (!msgs.TryGetValue(t, out b.msg))
            {
                b.msg = msgs[t] = new MethodInfo[names.Length];
                for (int i = 0; i < names.Length; i++) b.msg[i] = Find(t, names[i]);
            }
            behaviours.Add(b);
        }
        else if (c is Collider k) colliders.Add(k);
        else if (c is Rigidbody r) bodies.Add(r);
    }

    internal static void Added(Component c)
    {
        Track(c);
        if (!building && c.go.activeInHierarchy) Wake(c);
    }

    // a script wakes and is enabled; an AudioSource with playOnAwake starts playing, as each time it is enabled in Unity
    static void Wake(Component c)
    {
        if (c is AudioSource a && a.playOnAwake && a.enabled) a.Play();
        if (c is not MonoBehaviour b) return;
        if (!b.awoken) { b.awoken = true; Send(b, AWAKE); }
        if (b.on && !b.live && b.go.activeInHierarchy) { b.live = true; Send(b, ENABLE); }
    }

    internal static void Changed(GameObject g, bool was)
    {
        if (building || g.dead) return;
        bool now = g.activeInHierarchy;
        if (now != was) { if (now) Activate(g); else Deactivate(g); }
    }

    internal static void Activate(GameObject g)
    {
        for (int i = 0; i < g.comps.Count; i++) if (g.activeInHierarchy) Wake(g.comps[i]);
        List<Transform> ch = g.transform.children;
        for (int i = 0; i < ch.Count; i++) if (ch[i].go.self) Activate(ch[i].go);
    }

    static void Deactivate(GameObject g)
    {
        for (int i = 0; i < g.comps.Count; i++)
            if (g.comps[i] is MonoBehaviour b)
            {
                if (b.live) { b.live = false; Send(b, DISABLE); }
                Halt(b);
            }
        List<Transform> ch = g.transform.children;
        for (int i = 0; i < ch.Count; i++) if (ch[i].go.self) Deactivate(ch[i].go);
    }

    internal static void Toggle(MonoBehaviour b)
    {
        if (building || !b.awoken || !b.go.activeInHierarchy) return;
        if (b.on && !b.live) { b.live = true; Send(b, ENABLE); }
        else if (!b.on && b.live) { b.live = false; Send(b, DISABLE); }
    }

    static void Halt(MonoBehaviour b)
    {
        foreach (Coroutine c in routines) if (c.owner == b) c.done = true;
        Cancel(b, null);
    }

    internal static void Invoke(MonoBehaviour b, string n, float t)
    {
        if (b.go.activeInHierarchy) invokes.Add(new Inv { b = b, n = n, at = Time.time + t, f = frame });
    }

    internal static void Cancel(MonoBehaviour b, string n)
    {
        foreach (Inv v in invokes) if (v.b == b && (n == null || v.n == n)) v.b = null;
    }

    internal static Coroutine Begin(MonoBehaviour b, IEnumerator e)
    {
        if (e == null) return null;
        if (!b.go.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
            return null;
        }
        var c = new Coroutine { owner = b, e = e };
        routines.Add(c);
        Step(c);
        return c;
    }

    static void Step(Coroutine c)
    {
        object y;
        try
        {
            if (!c.e.MoveNext()) { c.done = true; return; }
            y = c.e.Current;
        }
        catch (Exception x) { Console.Error.WriteLine(x); c.done = true; return; }
        c.f = frame; c.tick = tick; c.kind = 0;
        if (y is WaitForSeconds w) { c.kind = 1; c.until = Time.time + w.s; }
        else if (y is WaitForEndOfFrame) c.kind = 2;
        else if (y is WaitForFixedUpdate) c.kind = 3;
    }

    // at: 0 after Update (next frame, seconds), 2 end of frame, 3 after the physics step
    static void Resume(int at)
    {
        tick++;
        int n = routines.Count;
        for (int i = 0; i < n; i++)
        {
            Coroutine c = routines[i];
            if (c.done) continue;
            bool due = at == 2 ? c.kind == 2 && c.tick < tick
                : at == 3 ? c.kind == 3 && c.f < frame
                : c.kind == 0 ? c.f < frame
                : c.kind == 1 && c.f < frame && Time.time >= c.until - 1e-4f;
            if (due) Step(c);
        }
        routines.RemoveAll(c => c.done);
    }

    internal static void Drain()
    {
        if (busy) return;
        busy = true;
        try
        {
            while (pending.Count > 0)
            {
                var (index, mode) = pending[0];
                pending.RemoveAt(0);
                SceneManager.Load(index, mode);
            }
        }
        finally { busy = false; }
    }

    internal static void Unload(bool all = false)
    {
        List<GameObject> gone = objects.FindAll(g => all || !Kept(g));
        foreach (GameObject g in gone)
            for (int i = 0; i < g.comps.Count; i++)
                if (g.comps[i] is MonoBehaviour b && b.live) { b.live = false; Send(b, DISABLE); }
        foreach (GameObject g in gone)
        {
            g.dead = true;
            foreach (Component c in g.comps) if (c is MonoBehaviour b) Halt(b);
        }
        objects.RemoveAll(g => g.dead);
        behaviours.RemoveAll(b => b.go.dead);
        colliders.RemoveAll(c => c.go.dead);
        bodies.RemoveAll(r => r.go.dead);
        routines.RemoveAll(c => c.done);
        invokes.RemoveAll(v => v.b == null);
    }

    static bool Kept(GameObject g)
    {
        for (Transform t = g.transform; t is not null; t = t.par) if (t.go.keep) return true;
        return false;
    }

    internal static void Build(Action build)
    {
        int from = objects.Count;
        building = true;
        try { build(); }
        finally { building = false; }
        int to = objects.Count;
        for (int i = from; i < to && i < objects.Count; i++)
        {
            GameObject g = objects[i];
            for (int k = 0; k < g.comps.Count; k++)
                if (g.activeInHierarchy) Wake(g.comps[k]);
        }
    }
}

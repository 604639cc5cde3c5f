// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    string _name = "";
    public virtual string name { get => _name; set => _name = value; }
    internal Object Copy() => (Object)MemberwiseClone();
    internal virtual bool Dead => false;
    // as in Unity, an object destroyed (by a scene unload or Loop.Reset) compares equal to null
    public static bool operator ==(Object x, Object y) => x is null || x.Dead ? y is null || y.Dead : ReferenceEquals(x, y);
    public static bool operator !=(Object x, Object y) => !(x == y);
    public static implicit operator bool(Object o) => o != null;
    public override bool Equals(object o) => base.Equals(o);
    public override int GetHashCode() => base.GetHashCode();
    public static void DontDestroyOnLoad(Object target)
    {
        GameObject g = target as GameObject ?? (target as Component)?.gameObject;
        if (g != null) g.keep = true;
    }
    public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original);
}

public sealed class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    internal bool self = true, keep, dead;
    internal readonly List<Component> comps = new List<Component>();
    public Transform transform { get; }
    public GameObject gameObject => this;
    internal override bool Dead => dead;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, null) { }
    // typeof(RectTransform) among the components makes the object's transform a RectTransform
    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        // Apart from RectTransform, the listed component types are not added in this stub, while
        // Unity's constructor attaches each of them.
        bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
        Attach(transform = rect ? new RectTransform() : new Transform());
        Loop.objects.Add(this);
    }

    public bool activeSelf => self;
    public bool activeInHierarchy
    {
        get { for (Transform t = transform; t is not null; t = t.par) if (!t.go.self) return false; return !dead; }
    }
    public void SetActive(bool value)
    {
        if (self == value) return;
        bool was = activeInHierarchy;
        self = value;
        Loop.Changed(this, was);
    }
    public T GetComponent<T>()
    {
        foreach (Component c in comps) if (c is T t) return t;
        return default(T);
    }
    public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        Component c = (Component)Activator.CreateInstance(type, true);
        Attach(c);
        Loop.Added(c);
        return c;
    }
    internal void Attach(Component c) { c.go = this; comps.Add(c); }
}

public class Component : Object
{
    internal GameObject go;
    public GameObject gameObject => go;
    internal override bool Dead => go is null || go.dead;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public string tag { get => go.tag; set => go.tag = value; }
    public T GetComponent<T>() => go.GetComponent<T>();
    internal virtual void Cloned() { }
}

public class Behaviour : Component
{
    internal bool on = true;
    public bool enabled
    {
        get => on;
        set { if (on == value) return; on = value; if (this is MonoBehaviour b) Loop.Toggle(b); }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, live, started;
    internal MethodInfo[] msg;
    public static void print(object message) => Debug.Log(message);
    public Coroutine StartCoroutine(IEnumerator routine) => Loop.Begin(this, routine);
    public Coroutine StartCoroutine(string methodName) => Loop.Begin(this, Loop.Call(this, Loop.Find(GetType(), methodName)) as IEnumerator);
    public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
    public void Invoke(string methodName, float time) => Loop.Invoke(this, methodName, time);
    public void CancelInvoke(string methodName) => Loop.Cancel(this, methodName);
}

// Instantiate: copies the hierarchy; scripts get a fresh instance with their serialized fields
// (public or [SerializeField]) copied, arrays and lists copied, references into the original remapped.
static class Cloner
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();

    internal static T Clone<T>(T original) where T : Object
    {
        GameObject src = original as GameObject ?? (original as Component).gameObject;
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        var made = new List<MonoBehaviour>();
        GameObject root = Copy(src, null, map, made);
        root.name = src.name + "(Clone)";
        root.transform.lp = src.transform.position;
        root.transform.lr = src.transform.rotation;
        foreach (MonoBehaviour k in made)
            foreach (FieldInfo f in Fields(k.GetType())) f.SetValue(k, Map(f.GetValue(k), map));
        if (!Loop.building && root.activeInHierarchy) Loop.Activate(root);
        return (T)map[original];
    }

    static GameObject Copy(GameObject s, Transform parent, Dictionary<object, object> map, List<MonoBehaviour> made)
    {
        Transform st = s.transform;
        var g = new GameObject(s.name, st is RectTransform ? new[] { typeof(RectTransform) } : null) { tag = s.tag, layer = s.layer, self = s.self };
        Transform gt = g.transform;
        gt.lp = st.lp; gt.lr = st.lr; gt.ls = st.ls;
        gt.Link(parent);
        map[s] = g; map[st] = gt;
        foreach (Component c in s.comps)
        {
            if (c is Transform) continue;
            Component k;
            if (c is MonoBehaviour m)
            {
                var b = (MonoBehaviour)Activator.CreateInstance(c.GetType(), true);
                b.on = m.on;
                foreach (FieldInfo f in Fields(c.GetType())) f.SetValue(b, f.GetValue(c));
                made.Add(b);
                k = b;
            }
            else { k = (Component)c.Copy(); k.Cloned(); }
            g.Attach(k);
            Loop.Track(k);
            map[c] = k;
        }
        foreach (Transform ch in st.children) Copy(ch.go, gt, map, made);
        return g;
    }

    static List<FieldInfo> Fields(Type type)
    {
        if (fields.TryGetValue(type, out var list)) return list;
        list = new List<FieldInfo>();
        for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(All))
                if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
        return fields[type] = list;
    }

    static object Map(object v, Dictionary<object, object> map)
    {
        // Values other than engine objects, one-dimensional arrays and generic lists come back
        // unchanged. So a nested serializable class or a dictionary field stays shared with the
        // original, while Unity deep-copies serializable classes and does not serialize
        // dictionaries.
        if (v is Object o) return map.TryGetValue(o, out object n) ? n : v;
        if (v is Array a && a.Rank == 1)
        {
            a = (Array)a.Clone();
            for (int i = 0; i < a.Length; i++) a.SetValue(Map(a.GetValue(i), map), i);
            return a;
        }
        if (v is IList l && v.GetType().IsGenericType)
        {
            var c = (IList)Activator.CreateInstance(v.GetType());
            foreach (object e in l) c.Add(Map(e, map));
            return c;
        }
        return v;
    }
}

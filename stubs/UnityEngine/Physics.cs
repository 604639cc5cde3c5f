// Stand-in for the Unity engine: colliders as world boxes, triggers, raycasts, rigidbody turning by torque, layers.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Collider : Component
{
    static int count;
    internal int id = ++count;
    public bool enabled = true;
    public bool isTrigger;
    public Rigidbody attachedRigidbody
    {
        get
        {
            for (Transform t = transform; t is not null; t = t.par) { Rigidbody r = t.go.GetComponent<Rigidbody>(); if (r != null) return r; }
            return null;
        }
    }
    internal override void Cloned() { id = ++count; }
    internal virtual void Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }
}

public class BoxCollider : Collider
{
    public Vector3 center, size = Vector3.one;

    // axis-aligned bounds of the box's 8 corners in world space
    internal override void Bounds(out Vector3 min, out Vector3 max)
    {
        Transform t = transform;
        Quaternion r = t.rotation;
        Vector3 c = t.TransformPoint(center), e = Vector3.Scale(t.lossyScale, size) * 0.5f;
        Vector3 a = r * new Vector3(e.x, 0, 0), b = r * new Vector3(0, e.y, 0), d = r * new Vector3(0, 0, e.z);
        var h = new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(d.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(d.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(d.z));
        min = c - h;
        max = c + h;
    }
}

public class Rigidbody : Component
{
    /// <summary>
    /// useGravity is never read, and Step only turns the body, so no gravity or linear motion is
    /// applied, unlike Unity.
    /// </summary>
    public bool useGravity = true;
    public float angularDrag = 0.05f, maxAngularVelocity = 7;
    public Vector3 angularVelocity;
    Vector3 torque;

    public void AddTorque(Vector3 torque) { this.torque += torque; }
    public void AddTorque(float x, float y, float z) => AddTorque(new Vector3(x, y, z));

    internal void Step(float dt)
    {
        angularVelocity = (angularVelocity + torque * dt) * (1f / (1f + dt * angularDrag));
        torque = Vector3.zero;
        float w = angularVelocity.magnitude;
        if (w > maxAngularVelocity) { angularVelocity = angularVelocity * (maxAngularVelocity / w); w = maxAngularVelocity; }
        if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
    }
}

public struct RaycastHit
{
    public Collider collider { get; internal set; }
    public Transform transform => collider == null ? null : collider.transform;
}

public static class Physics
{
    static Collider[] cs = new Collider[0];
    static Vector3[] lo = new Vector3[0], hi = lo;
    static Rigidbody[] rb = new Rigidbody[0];
    static float[] keys = new float[0];
    static int[] ix = new int[0];
    static HashSet<long> prev = new HashSet<long>(), cur = new HashSet<long>();
    static readonly List<(Collider, Collider)> hits = new List<(Collider, Collider)>();

    internal static void Clear() { prev.Clear(); cur.Clear(); }

    static int Gather()
    {
        List<Collider> all = Loop.colliders;
        if (cs.Length < all.Count)
        {
            int m = all.Count * 2;
            cs = new Collider[m]; lo = new Vector3[m]; hi = new Vector3[m]; rb = new Rigidbody[m]; keys = new float[m]; ix = new int[m];
        }
        int n = 0;
        foreach (Collider c in all)
            if (c.enabled && c.go.activeInHierarchy) { cs[n] = c; c.Bounds(out lo[n], out hi[n]); n++; }
        return n;
    }

    static bool Live(Collider c) => c.enabled && c.go.activeInHierarchy;

    // after FixedUpdate: turn rigidbodies, then send OnTriggerEnter (first overlap) / OnTriggerStay (later frames)
    internal static void Step()
    {
        foreach (Rigidbody r in Loop.bodies) if (r.go.activeInHierarchy) r.Step(Time.fixedDeltaTime);
        int n = Gather();
        for (int i = 0; i < n; i++) { rb[i] = cs[i].attachedRigidbody; keys[i] = lo[i].x; ix[i] = i; }
        Array.Sort(keys, ix, 0, n);
        hits.Clear();
        for (int a = 0; a < n; a++)
        {
            int i = ix[a];
            for (int b = a + 1; b < n && keys[b] <= hi[i].x; b++)
            {
                int j = ix[b];
                // Pairs where neither collider is a trigger are skipped, so solid colliders
                // neither push apart nor get collision messages here, unlike Unity.
                if (!(cs[i].isTrigger || cs[j].isTrigger) || rb[i] == rb[j]) continue;
                if (lo[i].y > hi[j].y || lo[j].y > hi[i].y || lo[i].z > hi[j].z || lo[j].z > hi[i].z) continue;
                if (!Obb(cs[i], cs[j])) continue;
                hits.Add((cs[i], cs[j]));
            }
        }
        (prev, cur) = (cur, prev);
        cur.Clear();
        foreach (var (p, q) in hits)
        {
            if (!Live(p) || !Live(q)) continue;
            long key = p.id < q.id ? ((long)p.id << 32) | (uint)q.id : ((long)q.id << 32) | (uint)p.id;
            cur.Add(key);
            int m = prev.Contains(key) ? Loop.STAY : Loop.ENTER;
            Loop.Trigger(p, q, m);
            if (Live(p) && Live(q)) Loop.Trigger(q, p, m);
        }
    }

    // oriented boxes overlap: no separating axis among the 3 + 3 face normals and their 9 cross products
    static bool Obb(Collider p, Collider q)
    {
        if (p is not BoxCollider a || q is not BoxCollider b) return true;
        Transform ta = a.transform, tb = b.transform;
        Quaternion qa = ta.rotation, qb = tb.rotation;
        Vector3 ea = Vector3.Scale(ta.lossyScale, a.size) * 0.5f, eb = Vector3.Scale(tb.lossyScale, b.size) * 0.5f;
        Vector3 d = tb.TransformPoint(b.center) - ta.TransformPoint(a.center);
        Vector3[] A = { qa * Vector3.right, qa * Vector3.up, qa * Vector3.forward }, B = { qb * Vector3.right, qb * Vector3.up, qb * Vector3.forward };
        float[] fa = { ea.x, ea.y, ea.z }, fb = { eb.x, eb.y, eb.z };
        bool Apart(Vector3 l)
        {
            if (l.sqrMagnitude < 1e-8f) return false;
            float r = 0;
            for (int k = 0; k < 3; k++) r += fa[k] * Math.Abs(Vector3.Dot(A[k], l)) + fb[k] * Math.Abs(Vector3.Dot(B[k], l));
            return Math.Abs(Vector3.Dot(d, l)) > r;
        }
        for (int i = 0; i < 3; i++) if (Apart(A[i]) || Apart(B[i])) return false;
        for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) if (Apart(Vector3.Cross(A[i], B[j]))) return false;
        return true;
    }

    static float C(Vector3 v, int k) => k == 0 ? v.x : k == 1 ? v.y : v.z;

    // nearest collider whose box the ray enters within maxDistance (a ray starting inside a box ignores it)
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default(RaycastHit);
        Vector3 d = direction.normalized;
        float best = maxDistance;
        int n = Gather();
        for (int i = 0; i < n; i++)
        {
            float tn = float.NegativeInfinity, tf = float.PositiveInfinity;
            for (int k = 0; k < 3 && tn <= tf; k++)
            {
                float o = C(origin, k), dk = C(d, k), l = C(lo[i], k), h = C(hi[i], k);
                if (Math.Abs(dk) < 1e-8f) { if (o < l || o > h) tf = float.NegativeInfinity; continue; }
                float t0 = (l - o) / dk, t1 = (h - o) / dk;
                if (t0 > t1) (t0, t1) = (t1, t0);
                tn = Math.Max(tn, t0);
                tf = Math.Min(tf, t1);
            }
            // Hits are tested against the world axis-aligned bounds, so a rotated box can be
            // reported hit where Unity's oriented test would miss.
            if (tn <= tf && tn >= 0 && tn <= best)
            {
                best = tn;
                hitInfo = new RaycastHit { collider = cs[i] };
            }
        }
        return hitInfo.collider != null;
    }
}

public struct LayerMask
{
    static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
    public static int NameToLayer(string layerName)
    {
        // An unknown name gets a new layer from 8 upward here, while Unity returns -1 for a layer
        // name that is not defined.
        if (!layers.TryGetValue(layerName, out int l)) layers[layerName] = l = 8 + layers.Count;
        return l;
    }
}

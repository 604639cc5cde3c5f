// Stand-in for the Unity engine: Transform as a real hierarchy (local pose kept, world pose computed).
using System.Collections.Generic;

namespace UnityEngine;

public enum Space { World, Self }

public class Transform : Component
{
    internal Vector3 lp, ls = Vector3.one;
    internal Quaternion lr = Quaternion.identity;
    internal Transform par;
    internal readonly List<Transform> children = new List<Transform>();

    public Vector3 localPosition { get => lp; set => lp = value; }
    public Quaternion localRotation { get => lr; set => lr = value; }
    public Vector3 localScale { get => ls; set => ls = value; }
    public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
    public Vector3 position
    {
        get => par is null ? lp : par.TransformPoint(lp);
        set => lp = par is null ? value : par.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => par is null ? lr : par.rotation * lr;
        set => lr = par is null ? value : Quaternion.Inverse(par.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;
    public Transform parent { get => par; set => SetParent(value); }
    public Transform FindChild(string name)
    {
        foreach (Transform c in children) if (c.name == name) return c;
        return null;
    }

    public Vector3 TransformPoint(Vector3 p)
    {
        Vector3 q = lp + lr * Vector3.Scale(ls, p);
        return par is null ? q : par.TransformPoint(q);
    }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (par is not null) p = par.InverseTransformPoint(p);
        return Div(Quaternion.Inverse(lr) * (p - lp), ls);
    }
    public Vector3 TransformDirection(Vector3 d) => rotation * d;
    static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
        if (p == par) return;
        for (Transform t = p; t is not null; t = t.par) if (t == this) return;
        Vector3 wp = position, sc = lossyScale;
        Quaternion wr = rotation;
        bool was = go.activeInHierarchy;
        Link(p);
        if (worldPositionStays) { position = wp; rotation = wr; ls = p == null ? sc : Div(sc, p.lossyScale); }
        Loop.Changed(go, was);
    }
    internal void Link(Transform p) { par?.children.Remove(this); par = p; p?.children.Add(this); }

    public void LookAt(Transform target) => LookAt(target.position);
    public void LookAt(Vector3 worldPosition)
    {
        Vector3 d = worldPosition - position;
        if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, Vector3.up);
    }
    public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
    {
        Quaternion q = Quaternion.Euler(eulers);
        if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
    }
    public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
    public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
}

/// <summary>
/// Adds nothing to Transform here: there are no anchors, pivot or size, which Unity's RectTransform
/// has, so it is placed like a plain Transform.
/// </summary>
public class RectTransform : Transform { }

// Stand-in for the Unity engine: Transform and RectTransform (hierarchy and positions; no rotation or scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    internal Transform p;
    internal readonly List<Transform> kids = new List<Transform>();

    public Vector3 localPosition;
    public Transform parent => p;
    public int childCount => kids.Count;

    public Vector3 position
    {
        get => p == null ? localPosition : p.position + localPosition;
        set => localPosition = p == null ? value : value - p.position;
    }

    // Keeps localPosition; the object joins the parent's scene, or becomes a root of its own scene.
    public void SetParent(Transform parent)
    {
        var go = gameObject;
        var scene = go.scene.d;
        if (p != null) p.kids.Remove(this); else scene.roots.Remove(go);
        p = parent;
        if (p != null) p.kids.Add(this); else { go.sd = scene; scene.roots.Add(go); }
        go.RefreshAll();
    }

    public Transform Find(string name) => kids.Find(k => k.gameObject.name == name);

    List<Transform> Siblings => p != null ? p.kids : gameObject.scene.d.roots.ConvertAll(g => g.transform);
    public int GetSiblingIndex() => Siblings.IndexOf(this);
    public void SetSiblingIndex(int index)
    {
        if (p != null) Move(p.kids, this, index); else Move(gameObject.scene.d.roots, gameObject, index);
    }
    static void Move<T>(List<T> list, T item, int index)
    {
        list.Remove(item);
        list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), item);
    }

    public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
}

public class RectTransform : Transform
{
    public Vector2 sizeDelta;
    public Vector2 offsetMin;

    public Vector2 anchoredPosition
    {
        get => localPosition;
        set => localPosition = new Vector3(value.x, value.y, localPosition.z);
    }

    public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
}

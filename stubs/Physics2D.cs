// Stand-in for the Unity engine: 2D colliders, bodies and contacts (circles and boxes, no gravity, no rotation).
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Physics2D
{
    // The point query of a zero-direction ray: the newest enabled collider of an active object
    // that contains the point.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
    {
        // Only an enabled collider of an active object counts here, found by its own Contains
        // test, newest first.
        for (int i = Component.all.Count - 1; i >= 0; i--)
            if (Component.all[i] is Collider2D c && c.On && c.Contains(origin)) return new RaycastHit2D { collider = c };
        return default;
    }

    // Moves one body by its velocity, then handles the colliders it newly overlaps.
    internal static void Step(Rigidbody2D body)
    {
        var t = body.transform;
        float dt = Time.deltaTime;
        body.velocity += body.force * dt;
        body.force = Vector2.zero;
        body.velocity /= 1 + body.drag * dt;
        var before = t.position;
        t.position = before + (Vector3)(body.velocity * dt);

        var mine = body.gameObject.comps.FindAll(c => c is Collider2D m && m.On).ConvertAll(c => (Collider2D)c);
        var now = new HashSet<Collider2D>();
        var entered = new List<(Collider2D, Collider2D)>();
        bool blocked = false;
        foreach (var c in Component.all.ToArray())
            if (c is Collider2D other && other.On && other.gameObject != body.gameObject)
                foreach (var m in mine)
                    if (Overlap(m, other))
                    {
                        now.Add(other);
                        if (!body.touching.Contains(other)) entered.Add((m, other));
                        blocked |= !m.isTrigger && !other.isTrigger;
                        break;
                    }
        // Leaving a collider sends no exit message in this stub, unlike Unity, which sends
        // OnTriggerExit2D or OnCollisionExit2D.
        body.touching = now;
        // Any overlap of two solid colliders undoes the whole move and zeroes velocity, unlike
        // Unity, which pushes the bodies apart.
        if (blocked) { t.position = before; body.velocity = Vector2.zero; }
        foreach (var (m, o) in entered)
        {
            bool trigger = m.isTrigger || o.isTrigger;
            var message = trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
            body.gameObject.SendMessage(message, trigger ? o : new Collision2D { gameObject = o.gameObject });
            o.gameObject.SendMessage(message, trigger ? m : new Collision2D { gameObject = body.gameObject });
        }
    }

    static bool Overlap(Collider2D a, Collider2D b)
    {
        if (a is BoxCollider2D && b is CircleCollider2D) (a, b) = (b, a);
        Vector2 pa = a.transform.position, pb = b.transform.position;
        if (a is CircleCollider2D ca)
        {
            if (b is CircleCollider2D cb) return (pa - pb).magnitude < ca.radius + cb.radius;
            var h = ((BoxCollider2D)b).size / 2; // nearest point of the box to the circle's centre
            var near = new Vector2(Math.Clamp(pa.x, pb.x - h.x, pb.x + h.x), Math.Clamp(pa.y, pb.y - h.y, pb.y + h.y));
            return (pa - near).magnitude < ca.radius;
        }
        var s = (((BoxCollider2D)a).size + ((BoxCollider2D)b).size) / 2;
        return Math.Abs(pa.x - pb.x) < s.x && Math.Abs(pa.y - pb.y) < s.y;
    }
}

public struct RaycastHit2D
{
    public Collider2D collider;
}

public abstract class Collider2D : Behaviour
{
    public bool isTrigger;
    internal bool On => enabled && gameObject.activeInHierarchy;
    internal abstract bool Contains(Vector2 point);
}

public class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;
    internal override bool Contains(Vector2 point) => (point - (Vector2)transform.position).magnitude <= radius;
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size = new Vector2(1, 1);
    internal override bool Contains(Vector2 point) =>
        new Rect((Vector2)transform.position - size / 2, size).Contains(point);
}

public class Collision2D
{
    public GameObject gameObject { get; internal set; }
}

public class Rigidbody2D : Component
{
    public float drag;
    public Vector2 velocity;
    internal Vector2 force;
    internal HashSet<Collider2D> touching = new HashSet<Collider2D>();

    public void AddForce(Vector2 force) => this.force += force;
}

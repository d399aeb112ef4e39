// Stand-in for the Unity engine's physics, which can't be had here. Plain: rigidbodies integrated each fixed
// step without gravity, colliders as world axis-aligned boxes scaled by their object, trigger and collision
// messages when a pair starts to overlap, and Raycast. No solver: bodies pass through each other.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

public class Rigidbody : Component
{
    public float mass = 1;
    public float angularDrag = 0.05f;
    public Vector3 velocity;
    public Vector3 angularVelocity;

    Vector3 Change(Vector3 force, ForceMode mode) =>
        mode == ForceMode.Force ? force * Time.deltaTime / mass
        : mode == ForceMode.Acceleration ? force * Time.deltaTime
        : mode == ForceMode.Impulse ? force / mass : force;

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
    public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);
    public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);
    public void AddTorque(float x, float y, float z) => AddTorque(new Vector3(x, y, z));

    // Away from the explosion, lowered by upwardsModifier, fading to nothing at the radius.
    public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
    {
        Vector3 away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
        // With an explosionRadius of 0 the division makes the factor 0 or NaN, so no usable force
        // is added; Unity instead applies the full force at any distance when the radius is 0.
        AddForce(away.normalized * explosionForce * Math.Max(0, 1 - away.magnitude / explosionRadius), mode);
    }

    internal void Step(float dt)
    {
        transform.position += velocity * dt;
        angularVelocity = angularVelocity / (1 + dt * angularDrag);
        float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
        if (angle > 0)
            transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
    }
}

public class Collider : Component
{
    public bool isTrigger;
    public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    internal virtual Vector3 HalfSize => Vector3.one * 0.5f;

    internal Vector3 Extents()
    {
        Vector3 e = Vector3.Scale(HalfSize, transform.lossyScale);
        return new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z));
    }
}

public class BoxCollider : Collider
{
    public Vector3 size = Vector3.one;
    internal override Vector3 HalfSize => size * 0.5f;
}

public class SphereCollider : Collider
{
    public float radius = 0.5f;
    internal override Vector3 HalfSize => Vector3.one * radius;
}

public class Collision
{
    public Rigidbody rigidbody;
    public Vector3 impulse;
}

public struct RaycastHit
{
    public Transform transform;
}

public static class Physics
{
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    // Moves the bodies, then messages the pairs that start or stop overlapping. A pair needs a rigidbody,
    // and colliders of one rigidbody never meet.
    internal static void Step()
    {
        foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            body.Step(Time.deltaTime);
        Collider[] all = Object.FindObjectsOfType<Collider>();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < all.Length; i++)
            for (int j = i + 1; j < all.Length; j++)
            {
                Collider a = all[i], b = all[j];
                Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                if (ra == rb || !Overlap(a, b))
                    continue;
                now.Add((a, b));
                if (touching.Contains((a, b)))
                    continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a, "OnTriggerEnter", b);
                    Tell(b, "OnTriggerEnter", a);
                }
                else
                {
                    Tell(a, "OnCollisionEnter", Hit(ra, rb));
                    Tell(b, "OnCollisionEnter", Hit(rb, ra));
                }
            }
        // Only pairs with a trigger get an exit message here. Unity also sends OnCollisionExit
        // when two solid colliders part, and sends the Stay messages each step, which this stub
        // never does.
        foreach (var (a, b) in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2 && (p.Item1.isTrigger || p.Item2.isTrigger)))
        {
            Tell(a, "OnTriggerExit", b);
            Tell(b, "OnTriggerExit", a);
        }
        touching = now;
    }

    static bool Overlap(Collider a, Collider b)
    {
        Vector3 d = a.transform.position - b.transform.position, e = a.Extents() + b.Extents();
        return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z;
    }

    // Impulse: the receiver's mass, or the other's where it has none, times the relative velocity.
    static Collision Hit(Rigidbody own, Rigidbody other) => new Collision
    {
        rigidbody = other,
        impulse = (own ? own.mass : other.mass) * ((own ? own.velocity : Vector3.zero) - (other ? other.velocity : Vector3.zero))
    };

    // To the collider's object and to its rigidbody's object.
    static void Tell(Collider c, string message, object argument)
    {
        Rigidbody body = c.attachedRigidbody;
        foreach (GameObject g in new[] { c.gameObject, body ? body.gameObject : null }.Distinct().Where(g => g))
            foreach (MonoBehaviour b in g.Behaviours())
                Engine.Send(b, message, argument);
    }

    // The nearest non-trigger collider that the ray enters; one it starts inside is passed over.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
    {
        hitInfo = default;
        float nearest = float.MaxValue;
        // Triggers are always passed over here, while Unity's Raycast by default also hits trigger
        // colliders unless queriesHitTriggers is turned off.
        foreach (Collider c in Object.FindObjectsOfType<Collider>().Where(c => !c.isTrigger))
        {
            Vector3 center = c.transform.position, e = c.Extents();
            float enter = float.MinValue, exit = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float offset = center[i] - origin[i], d = direction[i];
                if (d == 0)
                {
                    if (Math.Abs(offset) >= e[i])
                        exit = -1;
                    continue;
                }
                float t1 = (offset - e[i]) / d, t2 = (offset + e[i]) / d;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (enter > 0 && enter <= exit && enter < nearest)
            {
                nearest = enter;
                Rigidbody body = c.attachedRigidbody;
                hitInfo.transform = body ? body.transform : c.transform;
            }
        }
        return nearest < float.MaxValue;
    }
}

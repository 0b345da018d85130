// A plain stand-in for the Unity engine's 2D physics, not the engine: boxes only, bodies of mass 1 under
// gravity, pushed out of the boxes they overlap; one-way platforms; ray and line casts.
using System.Collections.Generic;
using System.Linq;
using static System.Math;

namespace UnityEngine;

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    internal Vector2 force;

    // Used in the next physics step.
    public void AddForce(Vector2 force)
    {
        this.force += force;
    }
}

public class Collider2D : Component
{
    // While true the collider is a one-way platform, landed on from above only.
    public bool usedByEffector;
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size = new Vector2(1, 1);

    internal Vector2 half => new Vector2(Abs(transform.localScale.x * size.x) / 2, Abs(transform.localScale.y * size.y) / 2);

    // A world point in the box's own frame: from its centre, turned back by its rotation.
    internal Vector2 Local(Vector2 point)
    {
        return Quaternion.Euler(0, 0, -transform.rotation.eulerAngles.z) * (Vector3)(point - (Vector2)transform.position);
    }

    // How far along the segment from a to b it first touches the box, from 0 to 1; -1 when it misses.
    internal float Cut(Vector2 a, Vector2 b)
    {
        Vector2 from = Local(a), step = Local(b) - from;
        float[] start = { from.x, from.y }, along = { step.x, step.y }, reach = { half.x, half.y };
        float enter = 0, leave = 1;
        // A zero step divides to infinities, which keep the axis when the start lies within it, else miss.
        for (int i = 0; i < 2; i++)
        {
            float t1 = (-reach[i] - start[i]) / along[i], t2 = (reach[i] - start[i]) / along[i];
            enter = Max(enter, Min(t1, t2));
            leave = Min(leave, Max(t1, t2));
        }
        return enter <= leave ? enter : -1;
    }
}

public struct RaycastHit2D
{
    public Collider2D collider;

    public Transform transform => collider == null ? null : collider.transform;

    public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
}

public static class Physics2D
{
    static readonly Vector2 gravity = new Vector2(0, -9.81f);

    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        return Linecast(origin, origin + direction * distance, layerMask);
    }

    // The nearest collider on a layer in the mask that the segment touches; one that holds the start counts.
    public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
    {
        RaycastHit2D hit = new RaycastHit2D();
        float nearest = 2;
        foreach (BoxCollider2D box in Colliders())
        {
            float t = box.Cut(start, end);
            if ((layerMask & 1 << box.gameObject.layer) != 0 && t >= 0 && t < nearest)
            {
                nearest = t;
                hit.collider = box;
            }
        }
        return hit;
    }

    // The object whose collider holds the point, nearest the camera (smallest z).
    internal static GameObject Under(Vector2 point)
    {
        GameObject found = null;
        foreach (BoxCollider2D box in Colliders())
        {
            if (box.Cut(point, point) == 0 && (found == null || box.transform.position.z < found.transform.position.z))
            {
                found = box.gameObject;
            }
        }
        return found;
    }

    static List<BoxCollider2D> Colliders()
    {
        return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider2D>()).ToList();
    }

    // velocity += (gravity + force) * dt; position += velocity * dt; then each overlap is pushed out.
    internal static void Step()
    {
        List<BoxCollider2D> colliders = Colliders();
        foreach (BoxCollider2D box in colliders)
        {
            Rigidbody2D body = box.GetComponent<Rigidbody2D>();
            if (body == null)
            {
                continue;
            }
            body.velocity += (gravity + body.force) * Time.deltaTime;
            body.force = new Vector2();
            Vector2 before = box.transform.position;
            box.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            foreach (BoxCollider2D other in colliders)
            {
                if (other.gameObject != box.gameObject)
                {
                    Push(body, box, other, before);
                }
            }
        }
    }

    // Out of the other box the shortest way in its own frame, and no more speed into that face.
    static void Push(Rigidbody2D body, BoxCollider2D box, BoxCollider2D other, Vector2 before)
    {
        Quaternion turn = other.transform.rotation, back = Quaternion.Euler(0, 0, -turn.eulerAngles.z);
        Vector2 across = back * new Vector3(box.half.x, 0, 0), up = back * new Vector3(0, box.half.y, 0);
        Vector2 reach = other.half + new Vector2(Abs(across.x) + Abs(up.x), Abs(across.y) + Abs(up.y));
        Vector2 at = other.Local(box.transform.position), velocity = back * (Vector3)body.velocity;
        float outX = reach.x - Abs(at.x), outY = reach.y - Abs(at.y);
        if (outX <= 0 || outY <= 0)
        {
            return;
        }
        Vector2 push;
        if (other.usedByEffector)
        {
            // Only a body that was on or above the top and is not rising lands; it passes from below and the sides.
            if (other.Local(before).y < reach.y - 0.01f || velocity.y > 0)
            {
                return;
            }
            push = new Vector2(0, reach.y - at.y);
        }
        else if (outX < outY)
        {
            push = new Vector2(at.x < 0 ? -outX : outX, 0);
        }
        else
        {
            push = new Vector2(0, at.y < 0 ? -outY : outY);
        }
        box.transform.position += turn * push;
        if (push.x * velocity.x < 0)
        {
            velocity.x = 0;
        }
        if (push.y * velocity.y < 0)
        {
            velocity.y = 0;
        }
        body.velocity = turn * velocity;
    }
}

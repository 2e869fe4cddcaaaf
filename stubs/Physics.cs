// A plain stand-in for the engine's 2D physics (Unity 4): axis-aligned boxes, gravity, drag and forces,
// solid boxes pushing bodies out, trigger messages, area and line tests. No rotation physics; joints only hold their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1, mass = 1, drag, angularVelocity, angularDrag;
        public bool isKinematic;
        internal Vector2 force;
        public void AddForce(Vector2 force) => this.force += force;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body && body) return body;
                return null;
            }
        }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one, center;
        public override Bounds bounds
        {
            get
            {
                var s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
            }
        }
    }

    /// <summary>
    /// This stub's polygon collider has no points and keeps the base bounds, a zero-size box at its
    /// transform position, so it only counts as overlapping where that point lies strictly inside
    /// another box; in Unity it covers its polygon's area.
    /// </summary>
    public class PolygonCollider2D : Collider2D { }

    public class BoxCollider : Behaviour
    {
        public Vector3 size = Vector3.one, center;
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
        public Collider2D collider;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform => collider ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public struct JointMotor2D
    {
        public float motorSpeed, maxMotorTorque;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor, connectedAnchor;
    }

    public class DistanceJoint2D : AnchoredJoint2D
    {
        public float distance = 1;
    }

    public class SliderJoint2D : AnchoredJoint2D
    {
        public JointMotor2D motor;
        public bool useMotor;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> inTrigger = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            gravity = new Vector2(0, -9.81f);
            ignored.Clear();
            touching.Clear();
            inTrigger.Clear();
        }

        public static void IgnoreLayerCollision(int a, int b, bool ignore)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        static bool Collides(Collider2D a, Collider2D b) => !ignored.Contains((a.gameObject.layer, b.gameObject.layer));

        static List<Collider2D> Colliders() => Engine.objects.Where(g => g && g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c && c.enabled).ToList();

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        public static Collider2D OverlapArea(Vector2 a, Vector2 b, int layerMask)
        {
            var area = new Bounds((a + b) * 0.5f, new Vector3(Math.Abs(a.x - b.x), Math.Abs(a.y - b.y), 0));
            return Colliders().FirstOrDefault(c => InMask(c, layerMask) && Overlap(area, c.bounds));
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            var colliders = Colliders().Where(c => InMask(c, layerMask)).ToList();
            // Unlike Unity, which finds the exact first crossing, this stub tests 101 evenly
            // spaced points from start to end, so a collider narrower than the gap between samples
            // can be missed and the hit point is the first sample inside a box rather than its
            // edge.
            for (var i = 0; i <= 100; i++)
            {
                var p = Vector2.Lerp(start, end, i / 100f);
                var hit = colliders.FirstOrDefault(c => Overlap(new Bounds(p, Vector3.zero), c.bounds));
                if (hit) return new RaycastHit2D { collider = hit, point = p };
            }
            return default(RaycastHit2D);
        }

        internal static void Step(float dt)
        {
            var bodies = Engine.objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList();
            var moved = new Dictionary<Rigidbody2D, Vector3>();
            foreach (var body in bodies.Where(b => !b.isKinematic))
            {
                body.velocity += (gravity * body.gravityScale + body.force / body.mass) * dt;
                body.velocity *= Mathf.Clamp01(1 - body.drag * dt);
                body.transform.position += moved[body] = body.velocity * dt;
            }
            foreach (var body in bodies) body.force = Vector2.zero;
            var colliders = Colliders();
            var solids = colliders.Where(c => !c.isTrigger).ToList();
            var nowTouching = new HashSet<(Collider2D, Collider2D)>();
            foreach (var c in solids)
            {
                var body = c.attachedRigidbody;
                if (!body || body.isKinematic) continue;
                foreach (var o in solids)
                {
                    if (o.attachedRigidbody == body || !Collides(c, o)) continue;
                    Bounds a = c.bounds, b = o.bounds;
                    if (!Overlap(a, b)) continue;
                    // Pushed out toward where the body was before this step's move.
                    var was = a.center - moved.GetValueOrDefault(body);
                    var dx = was.x < b.center.x ? b.min.x - a.max.x : b.max.x - a.min.x;
                    var dy = was.y < b.center.y ? b.min.y - a.max.y : b.max.y - a.min.y;
                    var push = Math.Abs(dx) < Math.Abs(dy) ? new Vector2(dx, 0) : new Vector2(0, dy);
                    body.transform.position += (Vector3) push;
                    var v = body.velocity;
                    if (push.x != 0 && v.x * push.x < 0) v.x = 0;
                    if (push.y != 0 && v.y * push.y < 0) v.y = 0;
                    body.velocity = v;
                    nowTouching.Add((c, o));
                    if (touching.Contains((c, o)) || touching.Contains((o, c)) || nowTouching.Contains((o, c))) continue;
                    var normal = push.normalized;
                    var point = new Vector2(Mathf.Clamp(a.center.x, b.min.x, b.max.x), Mathf.Clamp(a.center.y, b.min.y, b.max.y));
                    // Only OnCollisionEnter2D is sent in this stub; Unity also sends
                    // OnCollisionStay2D while colliders keep touching and OnCollisionExit2D when
                    // they part.
                    Engine.Send(c.gameObject, "OnCollisionEnter2D", new Collision2D { collider = o, contacts = new[] { new ContactPoint2D { collider = o, point = point, normal = normal } } });
                    Engine.Send(o.gameObject, "OnCollisionEnter2D", new Collision2D { collider = c, contacts = new[] { new ContactPoint2D { collider = c, point = point, normal = -normal } } });
                }
            }
            touching = nowTouching;

            var nowIn = new HashSet<(Collider2D, Collider2D)>();
            foreach (var t in colliders.Where(c => c.isTrigger))
                foreach (var o in colliders)
                {
                    if (o == t || o.attachedRigidbody == t.attachedRigidbody && o.attachedRigidbody != null) continue;
                    if (!t.attachedRigidbody && !o.attachedRigidbody || !Collides(t, o)) continue;
                    if (!Overlap(t.bounds, o.bounds) || nowIn.Contains((o, t))) continue;
                    nowIn.Add((t, o));
                    var message = inTrigger.Contains((t, o)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Engine.Send(t.gameObject, message, o);
                    Engine.Send(o.gameObject, message, t);
                }
            foreach (var (t, o) in inTrigger.Where(p => !nowIn.Contains(p)))
            {
                if (t && o)
                {
                    Engine.Send(t.gameObject, "OnTriggerExit2D", o);
                    Engine.Send(o.gameObject, "OnTriggerExit2D", t);
                }
            }
            inTrigger = nowIn;
        }
    }
}

// Stand-in for the Unity engine: plain 2D physics. Circle and box colliders (a polygon as its
// bounds box), Rigidbody2D velocity moved each fixed step, overlap and ray queries by layer
// mask, and the collision and trigger messages of touching pairs. No contact solver.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal Vector2 Center => transform.TransformPoint(offset);
        /// <summary>Half size of the box the collider fills (scaled); a circle overrides its test.</summary>
        internal virtual Vector2 Extents => Vector2.zero;
        public virtual Bounds bounds => new Bounds(Center, new Vector3(Extents.x * 2, Extents.y * 2, 0));

        internal override void OnActiveChanged()
        {
            bool live = !destroyed && isActiveAndEnabled;
            if (live && !Physics2D.colliders.Contains(this)) Physics2D.colliders.Add(this);
            else if (!live) Physics2D.colliders.Remove(this);
        }

        public virtual Vector2 ClosestPoint(Vector2 p) => bounds.ClosestPoint(p);
        public bool OverlapPoint(Vector2 p) => (ClosestPoint(p) - p).sqrMagnitude <= 1E-8f;
        internal bool OverlapCircle(Vector2 c, float r) => (ClosestPoint(c) - c).sqrMagnitude <= r * r;
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// Only the x scale is used here; Unity scales a circle's radius by the larger of the
        /// absolute x and y scales. With radius 0.5 on an object scaled (1, 2), the radius is 0.5
        /// here and 1 in Unity.
        /// </summary>
        internal float WorldRadius => radius * Mathf.Abs(transform.lossyScale.x);
        internal override Vector2 Extents => new Vector2(WorldRadius, WorldRadius);
        public override Vector2 ClosestPoint(Vector2 p)
        {
            Vector2 d = p - Center;
            return d.magnitude <= WorldRadius ? p : Center + d.normalized * WorldRadius;
        }
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extents => new Vector2(size.x * Mathf.Abs(transform.lossyScale.x), size.y * Mathf.Abs(transform.lossyScale.y)) * 0.5f;
    }

    /// <summary>A polygon collider counts as the box around its points.</summary>
    public partial class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override Vector2 Extents
        {
            get
            {
                if (points.Length == 0) return Vector2.zero;
                Vector2 s = transform.lossyScale;
                // The box is centred on the offset and reaches to the largest absolute point
                // coordinate on each axis. Points (0,0), (2,0) and (0,1) give extents (2, 1), so
                // the box spans -2..2 by -1..1. Unity instead tests the polygon's own outline.
                return new Vector2(points.Max(p => Mathf.Abs(p.x)) * Mathf.Abs(s.x), points.Max(p => Mathf.Abs(p.y)) * Mathf.Abs(s.y));
            }
        }
    }

    public partial class Rigidbody2D : Component
    {
        public Vector2 velocity;

        internal override void OnActiveChanged()
        {
            bool live = !destroyed && gameObject.activeInHierarchy;
            if (live && !Physics2D.bodies.Contains(this)) Physics2D.bodies.Add(this);
            else if (!live) Physics2D.bodies.Remove(this);
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
    }

    public partial class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public ContactPoint2D GetContact(int index) => contacts[index];
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;
        public Transform transform => collider == null ? null : collider.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        /// <summary>The pairs touching after the last step: (first, second) → trigger pair.</summary>
        static readonly Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();

        static Physics2D()
        {
            Engine.PhysicsStep += Step;
            Engine.ResetHooks += () => touching.Clear();
        }

        static bool InMask(Collider2D c, int mask) => (mask & 1 << c.gameObject.layer) != 0;
        static IEnumerable<Collider2D> Live(int mask) => colliders.ToList().Where(c => !c.destroyed && c.isActiveAndEnabled && InMask(c, mask));

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = Physics2DAll) =>
            Live(layerMask).Where(c => c.OverlapCircle(point, radius)).ToArray();
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = Physics2DAll) =>
            Live(layerMask).FirstOrDefault(c => c.OverlapPoint(point));
        /// <summary>
        /// Queries default to every layer here, whereas Unity's default mask leaves out the Ignore
        /// Raycast layer.
        /// </summary>
        const int Physics2DAll = ~0;
        /// <summary>The colliders whose point nearest the box's centre lies in the box turned by angle degrees.</summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = Physics2DAll)
        {
            Quaternion undo = Quaternion.AngleAxis(-angle, Vector3.forward);
            return Live(layerMask).Where(c =>
            {
                // A collider counts only when its point nearest the box centre lies inside the
                // turned box, so a collider that reaches into the box elsewhere is missed. Unity
                // tests the true overlap of the two shapes.
                Vector2 local = undo * (Vector3)(c.ClosestPoint(point) - point);
                return Mathf.Abs(local.x) <= size.x / 2 + 1E-4f && Mathf.Abs(local.y) <= size.y / 2 + 1E-4f;
            }).ToArray();
        }

        /// <summary>The nearest collider that the ray meets within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = Physics2DAll)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = default;
            best.distance = float.PositiveInfinity;
            foreach (Collider2D c in Live(layerMask))
            {
                float? t = RayEnter(c, origin, dir, distance);
                if (t is float d && d < best.distance)
                {
                    Vector2 p = origin + dir * d;
                    best = new RaycastHit2D { collider = c, point = p, distance = d, normal = Normal(c, p, -dir) };
                }
            }
            if (best.collider == null) best.distance = 0;
            return best;
        }

        static float? RayEnter(Collider2D c, Vector2 o, Vector2 dir, float max)
        {
            if (c is CircleCollider2D circle)
            {
                Vector2 m = o - circle.Center;
                float r = circle.WorldRadius, b = Vector2.Dot(m, dir), cc = Vector2.Dot(m, m) - r * r;
                if (cc <= 0) return 0f;
                float disc = b * b - cc;
                if (b > 0 || disc < 0) return null;
                float t = -b - Mathf.Sqrt(disc);
                return t <= max ? t : (float?)null;
            }
            Bounds bb = c.bounds;
            float tMin = 0f, tMax = max;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? dir.x : dir.y;
                float lo = i == 0 ? bb.min.x : bb.min.y, hi = i == 0 ? bb.max.x : bb.max.y;
                if (Mathf.Abs(di) < 1E-8f) { if (oi < lo || oi > hi) return null; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tMin = Mathf.Max(tMin, t1); tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return null;
            }
            return tMin;
        }

        /// <summary>The surface normal of c at its surface point p (fallback: toward where the query came from).</summary>
        static Vector2 Normal(Collider2D c, Vector2 p, Vector2 fallback)
        {
            if (c is CircleCollider2D circle)
            {
                Vector2 d = p - circle.Center;
                return d.sqrMagnitude > 1E-10f ? d.normalized : fallback;
            }
            Bounds b = c.bounds;
            float dl = Mathf.Abs(p.x - b.min.x), dr = Mathf.Abs(p.x - b.max.x), dd = Mathf.Abs(p.y - b.min.y), du = Mathf.Abs(p.y - b.max.y);
            float m = Mathf.Min(Mathf.Min(dl, dr), Mathf.Min(dd, du));
            return m == dl ? Vector2.left : m == dr ? Vector2.right : m == dd ? Vector2.down : Vector2.up;
        }

        /// <summary>Whether a and b overlap; the contact point and the normal pointing from b toward a.</summary>
        internal static bool Touch(Collider2D a, Collider2D b, out Vector2 point, out Vector2 normal)
        {
            point = normal = Vector2.zero;
            if (!a.bounds.Intersects(b.bounds)) return false;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                Vector2 d = ca.Center - cb.Center;
                if (d.magnitude > ca.WorldRadius + cb.WorldRadius) return false;
                normal = d.sqrMagnitude > 1E-10f ? d.normalized : Vector2.up;
                point = cb.Center + normal * cb.WorldRadius;
                return true;
            }
            if (b is CircleCollider2D circle)
            {
                Vector2 q = a.ClosestPoint(circle.Center), d = q - circle.Center;
                if (d.magnitude > circle.WorldRadius) return false;
                if (d.sqrMagnitude < 1E-10f) d = (Vector2)a.bounds.center - circle.Center;
                point = q;
                normal = d.sqrMagnitude > 1E-10f ? d.normalized : Vector2.up;
                return true;
            }
            if (a is CircleCollider2D)
            {
                bool hit = Touch(b, a, out point, out normal);
                normal = -normal;
                return hit;
            }
            // Two boxes: the bounds overlap; the normal along the axis of least overlap.
            Bounds ab = a.bounds, bb = b.bounds;
            float ox = Mathf.Min(ab.max.x, bb.max.x) - Mathf.Max(ab.min.x, bb.min.x);
            float oy = Mathf.Min(ab.max.y, bb.max.y) - Mathf.Max(ab.min.y, bb.min.y);
            Vector2 diff = ab.center - bb.center;
            normal = ox < oy ? new Vector2(diff.x >= 0 ? 1 : -1, 0) : new Vector2(0, diff.y >= 0 ? 1 : -1);
            point = new Vector2((Mathf.Max(ab.min.x, bb.min.x) + Mathf.Min(ab.max.x, bb.max.x)) / 2, (Mathf.Max(ab.min.y, bb.min.y) + Mathf.Min(ab.max.y, bb.max.y)) / 2);
            return true;
        }

        /// <summary>One fixed step: bodies move by their velocity, then touching pairs get their messages.</summary>
        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D rb in bodies.ToList())
            {
                if (rb.destroyed) continue;
                // Velocity is applied unchanged each step, with no gravity or drag. Unity's
                // Rigidbody2D, by contrast, falls under a gravity scale of 1 by default.
                if (rb.velocity != Vector2.zero) rb.transform.position += (Vector3)(rb.velocity * dt);
            }

            List<Collider2D> live = colliders.Where(c => !c.destroyed && c.isActiveAndEnabled).ToList();
            Bounds[] box = live.Select(c => c.bounds).ToArray();
            Rigidbody2D[] body = live.Select(c => c.attachedRigidbody).ToArray();
            var now = new Dictionary<(Collider2D, Collider2D), (bool trigger, Vector2 point, Vector2 normal)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (!box[i].Intersects(box[j]) || body[i] == null && body[j] == null || body[i] == body[j]) continue;
                    Collider2D a = live[i], b = live[j];
                    if (a.gameObject != b.gameObject && Touch(a, b, out Vector2 point, out Vector2 normal))
                        now[(a, b)] = (a.isTrigger || b.isTrigger, point, normal);
                }

            foreach (var pair in now)
            {
                bool stay = touching.ContainsKey(pair.Key);
                var (a, b) = pair.Key;
                if (pair.Value.trigger)
                {
                    string message = stay ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Send(a, message, b);
                    Send(b, message, a);
                }
                else
                {
                    string message = stay ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                    Send(a, message, MakeCollision(a, b, pair.Value.point, pair.Value.normal));
                    Send(b, message, MakeCollision(b, a, pair.Value.point, -pair.Value.normal));
                }
            }
            foreach (var pair in touching.Where(p => !now.ContainsKey(p.Key)).ToList())
            {
                var (a, b) = pair.Key;
                if (a.destroyed || b.destroyed) continue;
                if (pair.Value)
                {
                    Send(a, "OnTriggerExit2D", b);
                    Send(b, "OnTriggerExit2D", a);
                }
                else
                {
                    Send(a, "OnCollisionExit2D", MakeCollision(a, b, Vector2.zero, Vector2.zero, false));
                    Send(b, "OnCollisionExit2D", MakeCollision(b, a, Vector2.zero, Vector2.zero, false));
                }
            }
            touching.Clear();
            foreach (var pair in now) touching[pair.Key] = pair.Value.trigger;
        }

        /// <summary>The collision as self sees it: other is the collider hit, normal points from other toward self.</summary>
        static Collision2D MakeCollision(Collider2D self, Collider2D other, Vector2 point, Vector2 normal, bool withContact = true)
        {
            Rigidbody2D rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            return new Collision2D
            {
                collider = other, otherCollider = self,
                relativeVelocity = (ro == null ? Vector2.zero : ro.velocity) - (rs == null ? Vector2.zero : rs.velocity),
                contacts = withContact ? new[] { new ContactPoint2D { point = point, normal = normal } } : new ContactPoint2D[0],
            };
        }

        /// <summary>Sends the message to the MonoBehaviours of the collider's object (and of its body's, if elsewhere).</summary>
        static void Send(Collider2D self, string message, object arg)
        {
            if (self.destroyed) return;
            GameObject go = self.gameObject;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) if (!mb.destroyed) mb.SendMessageWith(message, arg);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go)
                foreach (MonoBehaviour mb in rb.gameObject.GetComponents<MonoBehaviour>()) if (!mb.destroyed) mb.SendMessageWith(message, arg);
        }
    }
}

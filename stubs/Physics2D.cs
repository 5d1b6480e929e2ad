// Stand-in for Unity's 2D physics (the engine is not available here), kept plain: axis-aligned
// box colliders, bodies that move by their velocity each fixed step, each on its own (no gravity,
// no collision response), overlap and cast queries over the colliders of live objects on the
// mask's layers, and the trigger and collision messages for pairs that start, keep or stop overlapping.
// 3D physics holds no collider, so its raycast finds nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }
        internal Vector2 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            }
        }

        internal bool Overlaps(Vector2 center, Vector2 half)
        {
            Vector2 c = Center, h = HalfSize;
            return Math.Abs(c.x - center.x) < h.x + half.x && Math.Abs(c.y - center.y) < h.y + half.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 HalfSize
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * Time.fixedDeltaTime / mass;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        // As in the engine: the body's object when the collider has one, else the collider's.
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask mask)
        {
            layerMask = mask;
            useLayerMask = true;
        }

        /// <summary>
        /// useTriggers is never read, so trigger colliders pass this filter either way; in Unity a
        /// filter with useTriggers set to false leaves trigger colliders out.
        /// </summary>
        internal bool Accepts(Collider2D c)
        {
            return (!useLayerMask || ((1 << c.gameObject.layer) & layerMask.value) != 0);
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void ResetAll() { _touching.Clear(); }

        private static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return Engine.objects.Where(g => g.IsLive && g.activeInHierarchy && ((1 << g.layer) & layerMask) != 0)
                .SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled && !c.destroyed).ToList();
        }

        /// <summary>
        /// The angle argument is ignored by these overlap queries and by BoxCast, so the box always
        /// stays axis-aligned; Unity rotates the query box by that angle in degrees.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            return OverlapBoxAll(point, size, angle, layerMask).FirstOrDefault();
        }

        public static int OverlapBox(Vector2 point, Vector2 size, float angle, ContactFilter2D filter, Collider2D[] results)
        {
            int n = 0;
            foreach (Collider2D c in Colliders(AllLayers).Where(c => filter.Accepts(c) && c.Overlaps(point, Abs(size) / 2f)))
            {
                if (n >= results.Length) break;
                results[n++] = c;
            }
            return n;
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Where(c => c.Overlaps(point, Abs(size) / 2f)).ToArray();
        }

        private static Vector2 Abs(Vector2 v) { return new Vector2(Math.Abs(v.x), Math.Abs(v.y)); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return BoxCast(origin, Vector2.zero, 0f, direction, distance, layerMask);
        }

        /// <summary>Sweeps a box along a direction and returns the nearest collider it meets.</summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            Vector2 half = Abs(size) / 2f;
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in Colliders(layerMask))
            {
                Vector2 min = c.Center - c.HalfSize - half, max = c.Center + c.HalfSize + half;
                float tMin = 0f, tMax = distance;
                if (!Slab(origin.x, dir.x, min.x, max.x, ref tMin, ref tMax) || !Slab(origin.y, dir.y, min.y, max.y, ref tMin, ref tMax)) continue;
                if (tMin < bestT)
                {
                    bestT = tMin;
                    Vector2 centre = origin + dir * tMin;
                    best = new RaycastHit2D { collider = c, distance = tMin, point = Clamp(centre + new Vector2(dir.x * half.x, dir.y * half.y), c.Center - c.HalfSize, c.Center + c.HalfSize) };
                }
            }
            return best;
        }

        private static Vector2 Clamp(Vector2 p, Vector2 min, Vector2 max)
        {
            return new Vector2(Math.Min(Math.Max(p.x, min.x), max.x), Math.Min(Math.Max(p.y, min.y), max.y));
        }

        private static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
            tMin = Math.Max(tMin, t1);
            tMax = Math.Min(tMax, t2);
            return tMin <= tMax;
        }

        /// <summary>One fixed step: bodies move by their velocity, then contacts get their messages.</summary>
        internal static void Step(float dt)
        {
            // Each body moves on its own: a body in a child object is not carried by its parent's body.
            var moves = Engine.objects.Where(g => g.IsLive && g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody2D>()
                .Select(rb => (rb, to: rb.position + rb.velocity * dt)).ToList();
            foreach (var move in moves.OrderBy(m => Depth(m.rb.transform)))
                if (!move.rb.destroyed) move.rb.position = move.to;

            List<Collider2D> all = Colliders(AllLayers).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Any two overlapping colliders on different objects get messages here, even when
            // neither has a Rigidbody2D; Unity sends collision and trigger messages only when at
            // least one collider of the pair has a body.
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (all[i].gameObject != all[j].gameObject && all[i].Overlaps(all[j].Center, all[j].HalfSize))
                        now.Add(Order(all[i], all[j]));

            foreach (var pair in now.ToList())
            {
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                // A touching non-trigger pair gets no message after its first step here; Unity
                // also sends OnCollisionStay2D on every step that the pair keeps touching.
                if (!_touching.Contains(pair)) Send(pair, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger);
                else if (trigger) Send(pair, "OnTriggerStay2D", true);
            }
            foreach (var pair in _touching.Where(p => !now.Contains(p)).ToList())
            {
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                if (pair.Item1 && pair.Item2) Send(pair, trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", trigger);
            }
            _touching = now;
        }

        private static int Depth(Transform t)
        {
            return t.parent == null ? 0 : 1 + Depth(t.parent);
        }

        private static (Collider2D, Collider2D) Order(Collider2D a, Collider2D b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }

        private static void Send((Collider2D, Collider2D) pair, string message, bool trigger)
        {
            Deliver(pair.Item1, pair.Item2, message, trigger);
            Deliver(pair.Item2, pair.Item1, message, trigger);
        }

        private static void Deliver(Collider2D self, Collider2D other, string message, bool trigger)
        {
            if (!self || !other || !self.gameObject.activeInHierarchy) return;
            object arg = trigger ? (object)other : new Collision2D { collider = other, otherCollider = self };
            SendTo(self.gameObject, message, arg);
            // A child collider's collisions also reach its body's object (a compound collider).
            Rigidbody2D body = self.attachedRigidbody;
            if (!trigger && body != null && body.gameObject != self.gameObject)
                SendTo(body.gameObject, message, arg);
        }

        private static void SendTo(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Engine.Call(c, message, arg);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collider : Behaviour { }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hit = new RaycastHit();
            return false;
        }
    }
}

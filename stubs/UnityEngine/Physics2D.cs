// Stand-in for the Unity engine (UnityEngine): 2D colliders, triggers and point raycasts. Plain own
// code written from the game's calls; not the engine's. Collider bounds follow their transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>The collider's box in the world (on the z = 0 plane).</summary>
        public abstract Bounds bounds { get; }

        protected Vector2 Center => transform.TransformPoint(offset);

        protected Vector2 Scale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal abstract bool Contains(Vector2 point);

        internal bool Overlaps(Collider2D other)
        {
            if (this is CircleCollider2D a && other is CircleCollider2D b)
            {
                float r = a.WorldRadius + b.WorldRadius;
                return (a.Center - b.Center).sqrMagnitude <= r * r;
            }
            if (this is CircleCollider2D circle)
            {
                return circle.TouchesBox((BoxCollider2D)other);
            }
            if (other is CircleCollider2D otherCircle)
            {
                return otherCircle.TouchesBox((BoxCollider2D)this);
            }
            return ((BoxCollider2D)this).OverlapsBox((BoxCollider2D)other);
        }

        internal float Area => bounds.size.x * bounds.size.y;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>The box around the turned collider.</summary>
        public override Bounds bounds
        {
            get
            {
                float angle = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
                float cos = Math.Abs(Mathf.Cos(angle)), sin = Math.Abs(Mathf.Sin(angle));
                float width = size.x * Scale.x, height = size.y * Scale.y;
                return new Bounds(Center, new Vector2(cos * width + sin * height, sin * width + cos * height));
            }
        }

        internal Vector2 HalfSize => new Vector2(size.x * Scale.x / 2, size.y * Scale.y / 2);

        /// <summary>The box's own axes, turned with it.</summary>
        private Vector2[] Axes
        {
            get
            {
                float angle = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
                return new[] { new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)), new Vector2(-Mathf.Sin(angle), Mathf.Cos(angle)) };
            }
        }

        private static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        /// <summary>A world point in the box's turned frame, from its centre.</summary>
        internal Vector2 ToLocal(Vector2 point)
        {
            Vector2 d = point - Center;
            return new Vector2(Dot(d, Axes[0]), Dot(d, Axes[1]));
        }

        internal override bool Contains(Vector2 point)
        {
            Vector2 p = ToLocal(point);
            return Math.Abs(p.x) <= HalfSize.x && Math.Abs(p.y) <= HalfSize.y;
        }

        private float Reach(Vector2 axis) =>
            HalfSize.x * Math.Abs(Dot(Axes[0], axis)) + HalfSize.y * Math.Abs(Dot(Axes[1], axis));

        /// <summary>Two turned boxes overlap unless one of their four axes separates them.</summary>
        internal bool OverlapsBox(BoxCollider2D other) =>
            Axes.Concat(other.Axes).All(axis => Math.Abs(Dot(other.Center - Center, axis)) <= Reach(axis) + other.Reach(axis));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius => radius * Math.Max(Scale.x, Scale.y);

        public override Bounds bounds => new Bounds(Center, new Vector2(2 * WorldRadius, 2 * WorldRadius));

        internal override bool Contains(Vector2 point) => (point - Center).sqrMagnitude <= WorldRadius * WorldRadius;

        /// <summary>Tested in the box's turned frame.</summary>
        internal bool TouchesBox(BoxCollider2D box)
        {
            Vector2 c = box.ToLocal(Center), half = box.HalfSize;
            var closest = new Vector2(Mathf.Clamp(c.x, -half.x, half.x), Mathf.Clamp(c.y, -half.y, half.y));
            return (closest - c).sqrMagnitude <= WorldRadius * WorldRadius;
        }
    }

    /// <summary>
    /// An empty body: nothing is moved or simulated here, unlike Unity's Rigidbody2D.
    /// </summary>
    public class Rigidbody2D : Component { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        private const int IgnoreRaycastLayer = 2;

        /// <summary>
        /// The game casts at a point (no direction in the plane): the enabled collider under the
        /// point on an allowed layer, the smallest one where several overlap.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Collider2D hit = Engine.SceneObjects()
                .Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider2D>())
                .Where(c => c.enabled && c.Contains(origin))
                .OrderBy(c => c.Area).FirstOrDefault();
            return new RaycastHit2D { collider = hit };
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            Raycast(origin, direction, float.PositiveInfinity, ~(1 << IgnoreRaycastLayer));

        internal static void Step(List<(Collider2D a, Collider2D b, string message)> contacts)
        {
            foreach (var (a, b, message) in contacts)
            {
                Engine.SendTrigger(a, b, message);
                Engine.SendTrigger(b, a, message);
            }
        }
    }
}

// Stand-in for the Unity engine, not the engine: written from what the game's scripts call, so that
// they build and run on a machine without Unity. The physics is plain: boxes, no rotation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse,
    }

    /// <summary>
    /// A body that the physics step moves by its velocity.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float mass = 1;

        /// <summary>
        /// How fast the velocity dies away, per second.
        /// </summary>
        public float drag;

        public Vector2 position
        {
            get { return transform.position; }
        }

        /// <summary>
        /// Pushes the body; the point does not matter, as bodies don't turn here.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode)
        {
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Physics2D.Step);
        }
    }

    /// <summary>
    /// A box collider: its size times the lossy scale, centred on the transform.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        internal Vector2 Half
        {
            get
            {
                var scale = transform.lossyScale;
                return new Vector2(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y)) / 2;
            }
        }
    }

    /// <summary>
    /// What a collision message tells of the other side.
    /// </summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            collider = other;
        }

        /// <summary>
        /// The other collider.
        /// </summary>
        public Collider2D collider { get; }
    }

    /// <summary>
    /// The physics step: bodies move, then overlapping boxes on one layer meet.
    /// </summary>
    public static class Physics2D
    {
        /// <summary>
        /// The length of a fixed step, in seconds of scaled time.
        /// </summary>
        internal const float Step = 0.02f;

        private static readonly HashSet<(Collider2D, Collider2D)> _ignored = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D a, Collider2D b)
        {
            _ignored.Add((a, b));
            _ignored.Add((b, a));
        }

        internal static void Reset()
        {
            _ignored.Clear();
            _touching.Clear();
        }

        /// <summary>
        /// Moves the bodies, sends OnTriggerEnter2D to trigger pairs that start to overlap and
        /// OnCollisionStay2D to other pairs, and pushes a body out of a collider without one.
        /// </summary>
        internal static void Simulate()
        {
            var objects = Engine._objects.Where(o => o.activeInHierarchy).ToList();
            foreach (var body in objects.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                body.velocity *= 1 / (1 + body.drag * Step);
                body.transform.position += (Vector3)(body.velocity * Step);
            }
            var colliders = objects.SelectMany(o => o.GetComponents(typeof(Collider2D))).Cast<Collider2D>().Where(c => c.enabled).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (!Overlap(a, b))
                    {
                        continue;
                    }
                    if (a.isTrigger || b.isTrigger)
                    {
                        touching.Add((a, b));
                        if (!_touching.Contains((a, b)))
                        {
                            a.gameObject.SendMessage("OnTriggerEnter2D", b);
                            b.gameObject.SendMessage("OnTriggerEnter2D", a);
                        }
                    }
                    else
                    {
                        a.gameObject.SendMessage("OnCollisionStay2D", new Collision2D(b));
                        b.gameObject.SendMessage("OnCollisionStay2D", new Collision2D(a));
                        if (a.rigidbody2D == null)
                        {
                            PushOut(b, a);
                        }
                        else if (b.rigidbody2D == null)
                        {
                            PushOut(a, b);
                        }
                    }
                }
            }
            _touching = touching;
        }

        /// <summary>
        /// True if two live, enabled colliders on one layer, one with a body and not ignored, overlap.
        /// </summary>
        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (!a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy
                || a.gameObject.layer != b.gameObject.layer || (a.rigidbody2D == null && b.rigidbody2D == null)
                || _ignored.Contains((a, b)))
            {
                return false;
            }
            var gap = (Vector2)(a.transform.position - b.transform.position);
            var reach = a.Half + b.Half;
            return Mathf.Abs(gap.x) < reach.x && Mathf.Abs(gap.y) < reach.y;
        }

        /// <summary>
        /// Moves a body out of a wall along the shallower axis and turns its velocity away.
        /// </summary>
        private static void PushOut(Collider2D mover, Collider2D wall)
        {
            var body = mover.rigidbody2D;
            if (body.isKinematic)
            {
                return;
            }
            var gap = (Vector2)(mover.transform.position - wall.transform.position);
            var depth = mover.Half + wall.Half - new Vector2(Mathf.Abs(gap.x), Mathf.Abs(gap.y));
            var velocity = body.velocity;
            if (depth.x < depth.y)
            {
                float side = gap.x < 0 ? -1 : 1;
                mover.transform.position += new Vector3(depth.x * side, 0);
                velocity.x = Mathf.Abs(velocity.x) * side;
            }
            else
            {
                float side = gap.y < 0 ? -1 : 1;
                mover.transform.position += new Vector3(0, depth.y * side);
                velocity.y = Mathf.Abs(velocity.y) * side;
            }
            body.velocity = velocity;
        }
    }
}

// Stand-in for Unity's 2D physics (UnityEngine): Rigidbody2D moved by its velocity and forces with
// some drag, circle and box colliders whose overlaps send OnTriggerEnter2D/Stay2D/Exit2D (when
// either is a trigger) or OnCollisionEnter2D/Stay2D/Exit2D to both objects. No collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;

        /// <summary>Degrees about z; setting it turns the transform.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.eulerAngles = new Vector3(0, 0, value); }
        }

        public void AddForce(Vector2 force) => velocity += force / mass * Time.fixedDeltaTime;

        public Vector2 GetRelativeVector(Vector2 relativeVector) => transform.rotation * relativeVector;

        internal void Integrate(float deltaTime)
        {
            velocity *= 1f / (1f + deltaTime * drag);
            angularVelocity *= 1f / (1f + deltaTime * angularDrag);
            transform.position += (Vector3)(velocity * deltaTime);
            rotation += angularVelocity * deltaTime;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal Vector2 Center => transform.TransformPoint(offset);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal Vector2 HalfSize
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y)) / 2f;
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
                body.Integrate(deltaTime);

            var bodies = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToDictionary(c => c, c => c.attachedRigidbody);
            var touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in bodies.Keys.Where(c => bodies[c] != null))
                foreach (Collider2D b in bodies.Keys)
                    if (a != b && bodies[a] != bodies[b] && !touching.Contains((b, a)) && Overlap(a, b))
                        touching.Add((a, b));

            foreach (var pair in touching)
                Notify(pair, contacts.Contains(pair) || contacts.Contains((pair.Item2, pair.Item1)) ? "Stay" : "Enter");
            foreach (var pair in contacts.Where(p => !touching.Contains(p) && !touching.Contains((p.Item2, p.Item1))).ToList())
                Notify(pair, "Exit");
            contacts.Clear();
            contacts.UnionWith(touching);
        }

        private static void Notify((Collider2D a, Collider2D b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
            {
                if (self == null || !self.gameObject.activeInHierarchy)
                    continue;
                if (trigger)
                    Engine.SendToObject(self.gameObject, "OnTrigger" + phase + "2D", other);
                else
                    Engine.SendToObject(self.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = other });
            }
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D circle)
                return b is CircleCollider2D other
                    ? (circle.Center - other.Center).magnitude < circle.WorldRadius + other.WorldRadius
                    : CircleBox(circle, (BoxCollider2D)b);
            if (b is CircleCollider2D)
                return Overlap(b, a);
            var boxA = (BoxCollider2D)a;
            var boxB = (BoxCollider2D)b;
            Vector2 distance = boxA.Center - boxB.Center, reach = boxA.HalfSize + boxB.HalfSize;
            return Math.Abs(distance.x) < reach.x && Math.Abs(distance.y) < reach.y;
        }

        /// <summary>The circle's centre in the box's own frame, clamped to the box.</summary>
        private static bool CircleBox(CircleCollider2D circle, BoxCollider2D box)
        {
            Vector2 local = Quaternion.Euler(0, 0, -box.transform.eulerAngles.z) * (Vector3)(circle.Center - box.Center);
            Vector2 half = box.HalfSize;
            Vector2 nearest = new Vector2(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y));
            return (local - nearest).magnitude < circle.WorldRadius;
        }
    }
}

// Stand-in for the Unity engine: plain physics with gravity, axis-aligned box colliders, push-out,
// collision messages, OverlapSphere and Raycast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionZ = 8,
        FreezePosition = 14,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        /// <summary>
        /// A force over one step, as Unity's default force mode.
        /// </summary>
        public void AddForce(Vector3 force)
        {
            velocity += force * Time.deltaTime / mass;
        }

        internal bool Moves(int axis)
        {
            return !isKinematic && ((int)constraints & (2 << axis)) == 0;
        }
    }

    public abstract class Collider : Component
    {
        internal abstract Vector3 min { get; }
        internal abstract Vector3 max { get; }

        public Vector3 ClosestPoint(Vector3 position)
        {
            return new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z));
        }
    }

    /// <summary>
    /// An axis-aligned box around its object's position; rotation and scale are not applied.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 min => transform.position + center - size / 2f;
        internal override Vector3 max => transform.position + center + size / 2f;
    }

    /// <summary>
    /// This stub carries only the other object. Unity's Collision also gives contact points, the
    /// relative velocity, and the other collider and rigidbody.
    /// </summary>
    public class Collision
    {
        internal Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }

        public Transform transform => gameObject.transform;
    }

    /// <summary>
    /// This stub fills in only the point and the distance. Unity's RaycastHit also gives the
    /// collider, the normal and the transform that was hit.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        /// <summary>
        /// Fixed in this stub. In Unity, gravity comes from Physics.gravity, which defaults to the
        /// same 9.81 straight down but can be changed.
        /// </summary>
        const float Gravity = 9.81f;
        const float Friction = 0.6f;
        // Boxes this close still touch, so a body resting on another keeps its contact.
        const float Touch = 0.001f;
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Engine.Live<Collider>().Where(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();
        }

        /// <summary>
        /// The nearest box of the mask's layers that the ray enters; a box around the origin is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            Vector3 d = direction.normalized;
            hitInfo = new RaycastHit { distance = maxDistance };
            bool hit = false;
            foreach (Collider collider in Engine.Live<Collider>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float low = collider.min[axis] - origin[axis];
                    float high = collider.max[axis] - origin[axis];
                    if (d[axis] == 0f)
                    {
                        exit = low > 0f || high < 0f ? float.NegativeInfinity : exit;
                        continue;
                    }
                    enter = Math.Max(enter, Math.Min(low / d[axis], high / d[axis]));
                    exit = Math.Min(exit, Math.Max(low / d[axis], high / d[axis]));
                }
                if (enter >= 0f && enter <= exit && enter <= hitInfo.distance)
                {
                    hitInfo = new RaycastHit { point = origin + d * enter, distance = enter };
                    hit = true;
                }
            }
            return hit;
        }

        /// <summary>
        /// Moves the bodies, pushes overlapping ones apart and sends OnCollisionEnter, Stay and Exit to
        /// both objects of each pair in which one body is not kinematic.
        /// </summary>
        internal static void Simulate()
        {
            foreach (Rigidbody body in Engine.Live<Rigidbody>().Where(b => !b.isKinematic))
            {
                if (body.useGravity)
                {
                    body.velocity.y -= Gravity * Time.deltaTime;
                }
                for (int axis = 0; axis < 3; axis++)
                {
                    body.velocity[axis] = body.Moves(axis) ? body.velocity[axis] : 0f;
                }
                body.transform.position += body.velocity * Time.deltaTime;
            }
            List<Collider> colliders = Engine.Live<Collider>().ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    Rigidbody bodyA = a.GetComponent<Rigidbody>();
                    Rigidbody bodyB = b.GetComponent<Rigidbody>();
                    if (a.gameObject == b.gameObject || (bodyA == null || bodyA.isKinematic) && (bodyB == null || bodyB.isKinematic))
                    {
                        continue;
                    }
                    float depth = float.MaxValue;
                    int along = 0;
                    bool apart = false;
                    for (int axis = 0; axis < 3; axis++)
                    {
                        float overlap = Math.Min(a.max[axis], b.max[axis]) - Math.Max(a.min[axis], b.min[axis]);
                        apart |= overlap < -Touch;
                        // The game is played in x and y, so bodies are pushed apart only in those.
                        if (axis < 2 && overlap < depth)
                        {
                            depth = overlap;
                            along = axis;
                        }
                    }
                    if (!apart)
                    {
                        touching.Add((a, b));
                        Separate(a, bodyA, b, bodyB, along, depth);
                    }
                }
            }
            foreach (var pair in touching)
            {
                Notify(pair, contacts.Contains(pair) ? "OnCollisionStay" : "OnCollisionEnter");
            }
            foreach (var pair in contacts)
            {
                if (!touching.Contains(pair) && Present(pair.Item1) && Present(pair.Item2))
                {
                    Notify(pair, "OnCollisionExit");
                }
            }
            contacts = touching;
        }

        /// <summary>
        /// Pushes the bodies that can move along the axis out of each other, sharing the push by mass.
        /// </summary>
        static void Separate(Collider a, Rigidbody bodyA, Collider b, Rigidbody bodyB, int axis, float depth)
        {
            bool movesA = bodyA != null && bodyA.Moves(axis);
            bool movesB = bodyB != null && bodyB.Moves(axis);
            if (depth <= 0f || !movesA && !movesB)
            {
                return;
            }
            float shareA = movesA && movesB ? bodyB.mass / (bodyA.mass + bodyB.mass) : movesA ? 1f : 0f;
            float side = a.min[axis] + a.max[axis] >= b.min[axis] + b.max[axis] ? 1f : -1f;
            Push(bodyA, axis, side * depth * shareA);
            Push(bodyB, axis, -side * depth * (1f - shareA));
        }

        /// <summary>
        /// Moves the body, stops it going into what it hit and slows it along the surface.
        /// </summary>
        static void Push(Rigidbody body, int axis, float distance)
        {
            if (distance == 0f)
            {
                return;
            }
            Vector3 position = body.transform.position;
            position[axis] += distance;
            body.transform.position = position;
            float into = -body.velocity[axis] * Math.Sign(distance);
            if (into > 0f)
            {
                body.velocity[axis] = 0f;
                for (int other = 0; other < 3; other++)
                {
                    float speed = body.velocity[other];
                    body.velocity[other] = other == axis ? 0f : Math.Sign(speed) * Math.Max(0f, Math.Abs(speed) - Friction * into);
                }
            }
        }

        static bool Present(Collider collider)
        {
            return !collider.gameObject.destroyed && collider.gameObject.activeInHierarchy;
        }

        static void Notify((Collider, Collider) pair, string message)
        {
            Tell(pair.Item1.gameObject, message, pair.Item2.gameObject);
            Tell(pair.Item2.gameObject, message, pair.Item1.gameObject);
        }

        static void Tell(GameObject receiver, string message, GameObject other)
        {
            var collision = new Collision(other);
            foreach (MonoBehaviour behaviour in receiver.components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Send(behaviour, message, collision);
            }
        }
    }
}

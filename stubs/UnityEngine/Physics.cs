// Stand-in for Unity's physics, kept plain: bodies move by their velocity, gravity and drag, colliders
// are boxes of their object's world position and scale, and a moving body that starts to overlap
// another collider sends OnTriggerEnter (when either is a trigger) or OnCollisionEnter to both.
// Nothing bounces or pushes.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public bool useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += mode == ForceMode.VelocityChange ? force : force / mass;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<long> touching = new HashSet<long>();

        internal static void Step(float deltaTime)
        {
            List<Collider> colliders = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                Collider c = go.GetComponent<Collider>();
                if (c != null && c.enabled)
                {
                    colliders.Add(c);
                }
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body != null)
                {
                    bodies.Add(body);
                }
            }
            foreach (Rigidbody body in bodies)
            {
                if (body.useGravity)
                {
                    body.velocity += gravity * deltaTime;
                }
                body.velocity *= Mathf.Clamp01(1 - body.drag * deltaTime);
                body.transform.position += body.velocity * deltaTime;
            }
            foreach (Rigidbody body in bodies)
            {
                Collider mine = body.GetComponent<Collider>();
                if (body.velocity == Vector3.zero || mine == null || !colliders.Contains(mine))
                {
                    continue;
                }
                foreach (Collider other in colliders)
                {
                    if (other == mine || mine.destroyed || other.destroyed || !mine.enabled || !other.enabled)
                    {
                        continue;
                    }
                    long pair = mine.id < other.id ? ((long)mine.id << 32) | (uint)other.id : ((long)other.id << 32) | (uint)mine.id;
                    if (!Overlap(mine, other))
                    {
                        touching.Remove(pair);
                    }
                    else if (touching.Add(pair))
                    {
                        Meet(mine, other);
                    }
                }
            }
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            Vector3 sa = a.transform.lossyScale;
            Vector3 sb = b.transform.lossyScale;
            return Mathf.Abs(d.x) * 2 < Mathf.Abs(sa.x) + Mathf.Abs(sb.x)
                && Mathf.Abs(d.y) * 2 < Mathf.Abs(sa.y) + Mathf.Abs(sb.y)
                && Mathf.Abs(d.z) * 2 < Mathf.Abs(sa.z) + Mathf.Abs(sb.z);
        }

        static void Meet(Collider a, Collider b)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach (Component c in a.gameObject.components.ToArray())
            {
                Engine.Call(c, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)b : new Collision { collider = b });
            }
            foreach (Component c in b.gameObject.components.ToArray())
            {
                Engine.Call(c, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)a : new Collision { collider = a });
            }
        }
    }
}

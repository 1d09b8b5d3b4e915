// Stand-in for the Unity engine's 2D physics: bodies move by their velocity and the forces put on
// them; there is no contact detection: Engine.Contact delivers a contact between two colliders as
// the physics engine would, with its trigger or collision messages to both sides.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public enum ContactPhase
    {
        Enter,
        Stay,
        Exit
    }

    public partial class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        private Vector2 force;
        private float torque;
        private Vector2? moveTo;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }

        /// <summary>
        /// Impulse torque here, and accumulated torque in Step, are divided by mass, where Unity
        /// divides by the body's rotational inertia; a 2 kg body given an impulse of 1 gains
        /// Rad2Deg / 2, about 28.65 degrees per second.
        /// </summary>
        public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) angularVelocity += t * Mathf.Rad2Deg / mass;
            else torque += t;
        }

        public void AddForceAtPosition(Vector2 f, Vector2 at, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(f, mode);
            Vector2 arm = at - (Vector2)transform.position;
            AddTorque(arm.x * f.y - arm.y * f.x, mode);
        }

        public void MovePosition(Vector2 target)
        {
            moveTo = target;
        }

        /// <summary>
        /// Empty in this stub, since no body here ever sleeps, whereas Unity's WakeUp wakes a
        /// sleeping body so the simulation moves it again.
        /// </summary>
        public void WakeUp()
        {
        }

        internal void Step(float dt)
        {
            // Only the forces put on the body change its velocity, since this stub applies no
            // gravity and no drag, unlike Unity, which pulls a dynamic body by Physics2D.gravity
            // times its gravity scale each step.
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += force / mass * dt;
                angularVelocity += torque * Mathf.Rad2Deg / mass * dt;
            }
            force = Vector2.zero;
            torque = 0;
            if (bodyType == RigidbodyType2D.Static) return;
            if (moveTo.HasValue)
            {
                transform.position = new Vector3(moveTo.Value.x, moveTo.Value.y, transform.position.z);
                moveTo = null;
            }
            else
            {
                transform.position += (Vector3)(velocity * dt);
            }
            // Turned on from the current rotation, as a body's unwrapped angle would be.
            if (angularVelocity != 0)
            {
                transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * transform.rotation;
            }
        }
    }

    public partial class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(point);
            return Contains(new Vector2(local.x, local.y) - offset);
        }

        internal virtual bool Contains(Vector2 local)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override bool Contains(Vector2 local)
        {
            return Mathf.Abs(local.x) <= size.x / 2 && Mathf.Abs(local.y) <= size.y / 2;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Contains(Vector2 local)
        {
            return local.magnitude <= radius;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Collider2D otherCollider;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }

        public Rigidbody2D rigidbody
        {
            get { return collider.attachedRigidbody; }
        }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class HingeJoint2D : Joint2D
    {
        public bool useLimits;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> ignored = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                ignored.Add(new KeyValuePair<Collider2D, Collider2D>(b, a));
            }
            else
            {
                ignored.Remove(new KeyValuePair<Collider2D, Collider2D>(a, b));
                ignored.Remove(new KeyValuePair<Collider2D, Collider2D>(b, a));
            }
        }

        public static bool GetIgnoreCollision(Collider2D a, Collider2D b)
        {
            return ignored.Contains(new KeyValuePair<Collider2D, Collider2D>(a, b));
        }

        /// <summary>The enabled colliders under a world point, nearest the camera (lowest z) first.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                    if (c.enabled && c.OverlapPoint(point)) hits.Add(c);
            }
            hits.Reverse();
            List<Collider2D> sorted = new List<Collider2D>(hits);
            sorted.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z) != 0
                ? a.transform.position.z.CompareTo(b.transform.position.z) : hits.IndexOf(a).CompareTo(hits.IndexOf(b)));
            return sorted.ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D[] hits = OverlapPointAll(point);
            return hits.Length > 0 ? hits[0] : null;
        }

        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Rigidbody2D body in go.GetComponents<Rigidbody2D>()) body.Step(dt);
        }
    }

    public static class LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>
        /// A name that is not in the list is added at the end and its new index returned, so
        /// NameToLayer never gives -1 here, unlike Unity, which returns -1 for a name that is not a
        /// defined layer.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer < names.Count ? names[layer] : "";
        }
    }

    public static partial class Engine
    {
        /// <summary>Delivers a contact between two colliders as the physics engine would: trigger
        /// messages when either is a trigger, else collision messages, to both sides (and to the
        /// bodies they belong to). An ignored pair or a disabled collider gets none.</summary>
        public static void Contact(Collider2D a, Collider2D b, ContactPhase phase, Vector2 point = default(Vector2), Vector2 relativeVelocity = default(Vector2))
        {
            if (a == null || b == null || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) return;
            if (Physics2D.GetIgnoreCollision(a, b)) return;
            bool trigger = a.isTrigger || b.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            Deliver(a, b, message, trigger, point, relativeVelocity);
            Deliver(b, a, message, trigger, point, -relativeVelocity);
        }

        private static void Deliver(Collider2D self, Collider2D other, string message, bool trigger, Vector2 point, Vector2 relativeVelocity)
        {
            if (self.destroyed || other.destroyed) return;
            object arg = other;
            if (!trigger)
                arg = new Collision2D { collider = other, otherCollider = self, relativeVelocity = relativeVelocity, contacts = new[] { new ContactPoint2D { point = point } } };
            self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}

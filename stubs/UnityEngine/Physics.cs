// Stand-in for Unity's physics, plain: overlapping spheres send trigger and collision messages; bodies and joints are state only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8 }
    public enum ConfigurableJointMotion { Locked, Limited, Free }

    public class Rigidbody : Component
    {
        public Vector3 centerOfMass;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor;
        public Vector3 axis = Vector3.right;
        public bool enableCollision;
    }

    public class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion = ConfigurableJointMotion.Free;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public ContactPoint[] contacts { get; internal set; }
    }

    internal static class Physics
    {
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

        internal static void Clear() { touching.Clear(); }

        static bool Alive(SphereCollider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        internal static void Step()
        {
            List<SphereCollider> cols = Engine.colliders.OfType<SphereCollider>().Where(Alive).ToList();
            Vector3[] centers = cols.Select(c => c.transform.TransformPoint(c.center)).ToArray();
            float[] radii = cols.Select(c => c.radius * Scale(c.transform.lossyScale)).ToArray();
            HashSet<(SphereCollider, SphereCollider)> now = new HashSet<(SphereCollider, SphereCollider)>();
            List<(SphereCollider, SphereCollider, Vector3)> entered = new List<(SphereCollider, SphereCollider, Vector3)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (cols[i].gameObject == cols[j].gameObject) continue;
                    Vector3 d = centers[j] - centers[i];
                    if (d.magnitude >= radii[i] + radii[j]) continue;
                    var pair = (cols[i], cols[j]);
                    now.Add(pair);
                    if (!touching.Contains(pair)) entered.Add((cols[i], cols[j], centers[i] + d.normalized * radii[i]));
                }
            List<(SphereCollider, SphereCollider)> left = touching.Where(p => !now.Contains(p)).ToList();
            touching = now;
            foreach (var (a, b, point) in entered)
            {
                if (!Alive(a) || !Alive(b)) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
                else if (a.attachedRigidbody != null || b.attachedRigidbody != null)
                {
                    ContactPoint[] contact = { new ContactPoint { point = point } };
                    Send(a, "OnCollisionEnter", new Collision { collider = b, contacts = contact });
                    Send(b, "OnCollisionEnter", new Collision { collider = a, contacts = contact });
                }
            }
            foreach (var (a, b) in left)
            {
                if (!Alive(a) || !Alive(b) || !(a.isTrigger || b.isTrigger)) continue;
                Send(a, "OnTriggerExit", b);
                Send(b, "OnTriggerExit", a);
            }
        }

        static float Scale(Vector3 s) { return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }

        static void Send(Collider to, string message, object arg)
        {
            if (!Alive((SphereCollider)to)) return;
            foreach (Component c in to.gameObject.components.ToList())
                if (c is MonoBehaviour m && !m.destroyed) Messages.Send(m, message, arg);
        }
    }
}

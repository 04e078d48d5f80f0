// Stand-in for Physics.Simulate (the physics step), Collider.attachedRigidbody and BoxCollider's box: a plain world with
// a flat ground at groundHeight and no other contacts. Each step moves every non-kinematic body by its velocity (slowed
// by its drag) and keeps it on or above the ground; then each enabled box trigger that a body's box overlaps gets
// OnTriggerEnter (then OnTriggerStay each step, OnTriggerExit when they part), sent to the scripts of both objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class BoxCollider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // The box in world space, as its axis-aligned extent: min and max corners.
        internal Vector3[] worldBox()
        {
            Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 p = transform.TransformPoint(corner);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            return new[] { min, max };
        }

        internal bool Overlaps(BoxCollider other)
        {
            Vector3[] a = worldBox(), b = other.worldBox();
            return a[0].x <= b[1].x && b[0].x <= a[1].x && a[0].y <= b[1].y && b[0].y <= a[1].y && a[0].z <= b[1].z && b[0].z <= a[1].z;
        }
    }

    public partial class Collider
    {
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }
    }

    public sealed partial class Physics
    {
        public static float groundHeight = 0f;

        static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        public static void Simulate(float step)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>())
            {
                if (body.isKinematic) continue;
                Vector3 v = body.velocity * (1f / (1f + body.drag * step));
                Vector3 p = body.position + v * step;
                if (p.y < groundHeight)
                {
                    p.y = groundHeight;
                    v.y = Mathf.Max(0f, v.y);
                }
                body.velocity = v;
                if (v != Vector3.zero) body.position = p;
            }
            UpdateTriggers();
        }

        static void UpdateTriggers()
        {
            var boxes = Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().Where(b => b.enabled).ToList();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (BoxCollider trigger in boxes.Where(b => b.isTrigger))
                foreach (BoxCollider body in boxes.Where(b => !b.isTrigger))
                {
                    Rigidbody r = body.attachedRigidbody;
                    if (r == null || r == trigger.attachedRigidbody || !trigger.Overlaps(body)) continue;
                    var pair = new KeyValuePair<Collider, Collider>(trigger, body);
                    now.Add(pair);
                    Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
                }
            foreach (var gone in touching.Where(p => !now.Contains(p)).ToList())
                if (!gone.Key.destroyed && !gone.Value.destroyed) Send(gone, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(KeyValuePair<Collider, Collider> pair, string message)
        {
            if (pair.Key.destroyed || pair.Value.destroyed) return;
            Engine.Deliver(pair.Key.gameObject, message, pair.Value);
            if (pair.Value.destroyed) return;
            Engine.Deliver(pair.Value.gameObject, message, pair.Key);
            Rigidbody r = pair.Value.attachedRigidbody;
            if (r != null && r.gameObject != pair.Value.gameObject) Engine.Deliver(r.gameObject, message, pair.Key);
        }
    }
}

// Stand-in for Physics.Simulate (the physics step), Collider.attachedRigidbody and BoxCollider's box: a plain world with
// a flat ground at groundHeight and no other contacts. Each step its grounded wheels drive every non-kinematic body (Drive),
// which then moves by its velocity (slowed by its drag) and stays on or above the ground; then each enabled box trigger that
// a solid box overlaps (one of the two on a body) gets OnTriggerEnter (then OnTriggerStay each step, OnTriggerExit when
// they part), and the solid boxes of two bodies that overlap get OnCollisionEnter/Stay/Exit (no response: they pass
// through), sent to the scripts of both objects and of their bodies.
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

        // What touches now: a trigger and a collider by the two colliders, two bodies by the bodies (their colliders merge into
        // one collision, as in Unity), each with the pair of colliders that met.
        static Dictionary<KeyValuePair<Component, Component>, KeyValuePair<Collider, Collider>> touching =
            new Dictionary<KeyValuePair<Component, Component>, KeyValuePair<Collider, Collider>>();

        public static void Simulate(float step)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>())
            {
                if (body.isKinematic) continue;
                Drive(body, step);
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
            UpdateContacts();
        }

        // The plainest drive, no tyre, grip or suspension: each grounded wheel's motorTorque pushes the body along its forward
        // (force = torque / radius) and its brakeTorque holds back the forward speed, down to zero; a steered wheel d ahead of
        // the body's centre turns it by speed * tan(steerAngle) / 2d a second (a car of wheelbase 2d), shared among the steered wheels.
        static void Drive(Rigidbody body, float step)
        {
            Transform t = body.transform;
            Vector3 forward = t.forward;
            float speed = Vector3.Dot(body.velocity, forward), turn = 0f;
            int steered = 0;
            foreach (WheelCollider w in body.GetComponentsInChildren<WheelCollider>())
            {
                if (!w.enabled || !w.isGrounded) continue;
                body.velocity += forward * (w.motorTorque / w.radius / body.mass * step);
                float hold = w.brakeTorque / w.radius / body.mass * step;
                body.velocity -= forward * Mathf.Clamp(Vector3.Dot(body.velocity, forward), -hold, hold);
                float ahead = t.InverseTransformPoint(w.transform.position).z;
                if (w.steerAngle == 0f || ahead == 0f) continue;
                turn += speed * (float)System.Math.Tan(w.steerAngle * Mathf.Deg2Rad) / (2f * ahead);
                steered++;
            }
            if (steered > 0) body.rotation = Quaternion.AngleAxis(turn / steered * Mathf.Rad2Deg * step, t.up) * body.rotation;
        }

        // Boxes of different bodies that overlap: a trigger and a solid box (one of them on a body) fire the trigger
        // messages, the solid boxes of two bodies the collision messages (a static solid box meets no other static box).
        static void UpdateContacts()
        {
            var boxes = Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().Where(b => b.enabled).ToList();
            var now = new Dictionary<KeyValuePair<Component, Component>, KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = 0; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    bool pair = a.isTrigger ? !b.isTrigger && (ra != null || rb != null) : !b.isTrigger && ra != null && rb != null;
                    if (!pair || ra == rb || (!a.isTrigger && ra.GetInstanceID() > rb.GetInstanceID())) continue;
                    var key = a.isTrigger ? new KeyValuePair<Component, Component>(a, b) : new KeyValuePair<Component, Component>(ra, rb);
                    if (now.ContainsKey(key) || !a.Overlaps(b)) continue;
                    now[key] = new KeyValuePair<Collider, Collider>(a, b);
                    Send(now[key], touching.ContainsKey(key) ? "Stay" : "Enter");
                }
            foreach (var gone in touching.Where(p => !now.ContainsKey(p.Key)).Select(p => p.Value))
                if (gone.Key.enabled && gone.Value.enabled && gone.Key.gameObject.activeInHierarchy && gone.Value.gameObject.activeInHierarchy) Send(gone, "Exit");
            touching = now;
        }

        static void Send(KeyValuePair<Collider, Collider> pair, string when)
        {
            Deliver(pair.Key, pair.Value, when);
            Deliver(pair.Value, pair.Key, when);
        }

        // Tells to's object (and its body's object) that it touches other.
        static void Deliver(Collider to, Collider other, string when)
        {
            if (to.destroyed || other.destroyed) return;
            bool trigger = to.isTrigger || other.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + when;
            object value = trigger ? (object)other : new Collision { collider = other };
            Engine.Deliver(to.gameObject, message, value);
            Rigidbody r = to.attachedRigidbody;
            if (r != null && !to.destroyed && r.gameObject != to.gameObject) Engine.Deliver(r.gameObject, message, value);
        }
    }
}

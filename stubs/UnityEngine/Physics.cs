// Stands in for the Unity engine: box colliders as axis-aligned world boxes, raycasts, overlap
// queries and trigger messages. Rigidbodies hold their state; nothing is simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum QueryTriggerInteraction { Ignore, Collide }
    [Flags] public enum RigidbodyConstraints { FreezePositionZ = 8, FreezeAll = 126 }

    public class Collider : Component {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal virtual bool box(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
    }

    public class BoxCollider : Collider {
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// The box is centred on the transform's origin; Unity's BoxCollider also has a center
        /// offset, which this stub lacks.
        /// </summary>
        internal override bool box(out Vector3 min, out Vector3 max) {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue); max = -min;
            for (int i = 0; i < 8; i++) {
                var corner = Vector3.Scale(size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                var w = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
            return true;
        }
    }

    public class Rigidbody : Component {
        public float mass { get; set; } = 1f;
        /// <summary>
        /// Always zero here and has no setter; Unity's velocity can be set.
        /// </summary>
        public Vector3 velocity { get; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 force { get; private set; }
        public void AddForce(Vector3 f) { force += f; }
    }

    public class ConstantForce : Behaviour { }

    public struct RaycastHit {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static void reset() { touching.Clear(); }

        static IEnumerable<Collider> live() =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled);

        static bool hit(Collider c, Ray ray, out float distance) {
            distance = 0;
            if (!c.box(out var min, out var max)) return false;
            float tmin = float.MinValue, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++) {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-8f) { if (o < min[i] || o > max[i]) return false; continue; }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            // A ray that starts inside a box hits it at distance 0; Unity's raycasts do not detect
            // colliders that contain their origin.
            if (tmax < Math.Max(tmin, 0)) return false;
            distance = Math.Max(tmin, 0);
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (var c in live()) {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (hit(c, ray, out var d) && d <= maxDistance && d < best) {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return hitInfo.collider != null;
        }

        static bool overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax) =>
            amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask, QueryTriggerInteraction query) {
            int n = 0;
            // The orientation is ignored, so the query box stays axis-aligned; Unity rotates the
            // box by it.
            var min = center - halfExtents; var max = center + halfExtents;
            foreach (var c in live()) {
                if (n >= results.Length) break;
                if ((mask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && query == QueryTriggerInteraction.Ignore)) continue;
                if (c.box(out var cmin, out var cmax) && overlap(min, max, cmin, cmax)) results[n++] = c;
            }
            return n;
        }

        /// <summary>Sends OnTriggerEnter, Stay and Exit to both objects of each overlapping pair of which one is a trigger.</summary>
        internal static void step() {
            var cs = live().ToList();
            var boxes = cs.Select(c => { c.box(out var a, out var b); return (a, b); }).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++) {
                    // No Rigidbody is needed for a pair here; Unity sends trigger messages only if
                    // one of the two colliders has a Rigidbody.
                    if (!cs[i].isTrigger && !cs[j].isTrigger) continue;
                    if (cs[i].gameObject == cs[j].gameObject) continue;
                    if (overlap(boxes[i].a, boxes[i].b, boxes[j].a, boxes[j].b)) now.Add((cs[i], cs[j]));
                }
            foreach (var p in now) send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in touching.Where(p => !now.Contains(p)).ToList()) send(p, "OnTriggerExit");
            touching = now;
        }

        static void send((Collider a, Collider b) p, string message) {
            // Only active, enabled scripts get the message here; Unity also sends trigger messages
            // to disabled MonoBehaviours.
            foreach (var (to, other) in new[] { (p.a, p.b), (p.b, p.a) })
                if (to && other)
                    foreach (var m in to.GetComponents<MonoBehaviour>().Where(m => m.isActiveAndEnabled)) Engine.send(m, message, other);
        }
    }
}

// Stand-in for UnityEngine.Physics, colliders and Rigidbody2D (Unity's engine is not available here):
// ray-casts against the colliders' boxes in world space; nothing is simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Hits(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Hits(ray, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);
        }

        // Every enabled collider of an active object on a layer of the mask that the ray enters within maxDistance, nearest first.
        static List<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            var hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero) return hits;
            foreach (var go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.GetComponents<Collider>())
                {
                    RaycastHit hit;
                    if (c.enabled && (triggers || !c.isTrigger) && c.Raycast(ray, out hit, maxDistance)) hits.Add(hit);
                }
            }
            return hits.OrderBy(h => h.distance).ToList();
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        // A ray that starts inside the collider does not hit it, as in Unity.
        public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
        public Vector3 ClosestPointOnBounds(Vector3 position) { var b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, position)); }
    }

    public class BoxCollider : Collider
    {
        Vector3 centerValue, sizeValue = Vector3.one;
        bool sized;

        // Added to an object with a mesh or a text mesh, the box takes their bounds (on first use), as Unity sizes it when added.
        void Fit()
        {
            if (sized) return;
            sized = true;
            Bounds b;
            if (Renderer.LocalBoundsOf(gameObject, out b)) { centerValue = b.center; sizeValue = b.size; }
        }
        public Vector3 center { get { Fit(); return centerValue; } set { sized = true; centerValue = value; } }
        public Vector3 size { get { Fit(); return sizeValue; } set { sized = true; sizeValue = value; } }
        Matrix4x4 LocalToWorld { get { return transform.localToWorldMatrix; } }

        public override Bounds bounds
        {
            get
            {
                Fit();
                return Renderer.WorldBounds(new Bounds(centerValue, sizeValue), LocalToWorld);
            }
        }

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            Fit();
            hitInfo = default(RaycastHit);
            var toWorld = LocalToWorld;
            var toLocal = toWorld.inverse;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            Vector3 min = centerValue - Abs(sizeValue) * 0.5f, max = centerValue + Abs(sizeValue) * 0.5f;
            float tMin = 0f, tMax = maxDistance;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (axis < 0) return false;
            var n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            Vector3 worldNormal = toLocal.transpose.MultiplyVector(n).normalized;
            hitInfo = new RaycastHit { point = ray.GetPoint(tMin), normal = worldNormal, distance = tMin, collider = this };
            return true;
        }
        static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }

        internal override string Shown() { return "center " + center + " size " + size + (enabled ? "" : " (disabled)") + (isTrigger ? " trigger" : ""); }
    }

    public class Rigidbody2D : Component { }
}

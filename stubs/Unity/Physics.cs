// Stand-in for UnityEngine physics queries: BoxCollider, LayerMask and Physics.Raycast (ray vs oriented boxes).
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    // No physics simulation: present only so RaycastHit.rigidbody has its type.
    public class Rigidbody : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // Nearest hit distance of a world ray against the box, in world units along the (unit) direction.
        internal bool Intersect(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            // The ray in the box's local space; the parameter t stays the world distance.
            Vector3 lo = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 ld = transform.InverseTransformPoint(ray.origin + ray.direction) - center - lo;
            float[] o = { lo.x, lo.y, lo.z }, d = { ld.x, ld.y, ld.z }, half = { size.x * 0.5f, size.y * 0.5f, size.z * 0.5f };
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i], h = Mathf.Abs(half[i]);
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (oi < -h || oi > h)
                        return false;
                    continue;
                }
                float t1 = (-h - oi) / di, t2 = (h - oi) / di;
                float s = -1f;
                if (t1 > t2)
                {
                    float tmp = t1; t1 = t2; t2 = tmp;
                    s = 1f;
                }
                if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax)
                    return false;
            }
            // Rays starting inside a box do not hit it, as in Unity.
            if (axis < 0 || tMin < 0f || tMin > maxDistance)
                return false;
            distance = tMin;
            Vector3 n = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            normal = (transform.rotation * n).normalized;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
        /// <summary>
        /// Always null in this stub, unlike Unity, which gives the Rigidbody that the hit collider
        /// is attached to.
        /// </summary>
        public Rigidbody rigidbody { get { return null; } }
    }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            // Layer names come from this fixed table, while Unity reads them from the project's
            // layer settings. A name defined only there gives -1 from NameToLayer here and is
            // skipped by GetMask.
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Walkable";
            names[9] = "Interactable";
        }

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                    continue;
                // Only BoxColliders are tested. Unity's raycasts also hit sphere, capsule, mesh
                // and other collider types.
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    if (!box.enabled || !box.Intersect(ray, maxDistance, out float distance, out Vector3 normal))
                        continue;
                    if (found && distance >= hitInfo.distance)
                        continue;
                    found = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = box };
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray, out RaycastHit _, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out RaycastHit _, maxDistance, layerMask);
        }
    }
}

// Stand-in for UnityEngine.Camera: a perspective camera looking along transform.forward, projecting onto the Screen.
namespace UnityEngine
{
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public DepthTextureMode depthTextureMode;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (!go.activeInHierarchy || !go.CompareTag("MainCamera"))
                        continue;
                    foreach (Camera cam in go.GetComponents<Camera>())
                        if (cam.enabled)
                            return cam;
                }
                return null;
            }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        float TanHalfFov { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ViewportToCameraDirection(new Vector3(position.x / pixelWidth, position.y / pixelHeight, 0f));
            Vector3 dir = transform.rotation * v;
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

        // Camera-space direction through a viewport point, with z = 1.
        Vector3 ViewportToCameraDirection(Vector3 viewport)
        {
            float t = TanHalfFov;
            return new Vector3((viewport.x * 2f - 1f) * t * aspect, (viewport.y * 2f - 1f) * t, 1f);
        }

        // x, y in 0..1 across the view, z the distance in front of the camera along its forward axis.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = TanHalfFov;
            return new Vector3((c.x / (c.z * t * aspect) + 1f) * 0.5f, (c.y / (c.z * t) + 1f) * 0.5f, c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
    }
}

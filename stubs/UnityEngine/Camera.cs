// Stand-in for Unity's Camera: a plain perspective for the ray and viewport calls; it draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        private float Aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 16f / 9f; }
        }

        private float TanHalf
        {
            get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            var local = new Vector3((2 * position.x - 1) * TanHalf * Aspect, (2 * position.y - 1) * TanHalf, 1);
            // The ray starts at the camera's position, where Unity's starts on the near clip
            // plane.
            return new Ray(transform.position, transform.rotation * local);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / Mathf.Max(1, Screen.width), position.y / Mathf.Max(1, Screen.height), 0));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Mathf.Abs(local.z) < 1e-5f ? 1e-5f : local.z;
            return new Vector3((local.x / (z * TanHalf * Aspect) + 1) / 2, (local.y / (z * TanHalf) + 1) / 2, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }
}

// Plain stand-in for the engine's camera (UnityEngine.Camera), written from the scripts' calls.
// It renders nothing; its screen and ray conversions are plain perspective math from its transform,
// its field of view and the screen size.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float NearClipPlane = 0.3f;

        public float fieldOfView = 60f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera tagged MainCamera, else any enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (!cam.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                    if (any == null)
                    {
                        any = cam;
                    }
                }
                return any;
            }
        }

        private Rect PixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        private float Aspect
        {
            get
            {
                Rect pixels = PixelRect;
                return pixels.height > 0f ? pixels.width / pixels.height : 1f;
            }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Rect pixels = PixelRect;
            float ndcX = (pos.x - pixels.x) / pixels.width * 2f - 1f;
            float ndcY = (pos.y - pixels.y) / pixels.height * 2f - 1f;
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3(ndcX * tan * Aspect, ndcY * tan, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * NearClipPlane, direction.normalized);
        }

        /// <summary>Pixel position of a world point; z is its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect pixels = PixelRect;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float depth = Mathf.Abs(local.z) > 1e-6f ? local.z : 1e-6f;
            float ndcX = local.x / (depth * tan * Aspect);
            float ndcY = local.y / (depth * tan);
            return new Vector3(pixels.x + (ndcX + 1f) * 0.5f * pixels.width, pixels.y + (ndcY + 1f) * 0.5f * pixels.height, local.z);
        }
    }
}

// Stands in for UnityEngine.Camera: a perspective or orthographic view over the player's screen size, for screen/world conversions.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public bool orthographic;

        private float Aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

        private float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        /// <summary>The ray from the camera through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = position.x / Screen.width * 2f - 1f, y = position.y / Screen.height * 2f - 1f;
            if (orthographic)
            {
                Vector3 offset = transform.rotation * new Vector3(x * HalfHeight(1f) * Aspect, y * HalfHeight(1f), 0f);
                return new Ray(transform.position + offset, transform.forward);
            }
            Vector3 local = new Vector3(x * HalfHeight(1f) * Aspect, y * HalfHeight(1f), 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        /// <summary>The ray through a viewport point (0..1 across the screen).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            return ScreenPointToRay(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        /// <summary>A world point in screen pixels, z being its depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f) return new Vector3(Screen.width / 2f, Screen.height / 2f, local.z);
            return new Vector3((local.x / (h * Aspect) + 1f) / 2f * Screen.width, (local.y / h + 1f) / 2f * Screen.height, local.z);
        }
    }
}

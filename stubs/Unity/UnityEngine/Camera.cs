// Stand-in for Unity's Camera, Screen, BoxCollider and RaycastHit: the perspective ray through a screen pixel and
// a ray/box test in world space. Rendering draws nothing; Render() only sends OnRenderImage.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return GameObject.scene.Where(go => go.Live && go.tag == "MainCamera")
                    .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        /// <summary>The ray from the camera's position through pixel (x, y) (origin bottom left) of the screen.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float aspect = (float)Screen.width / Screen.height;
            var dir = new Vector3((2 * pos.x / Screen.width - 1) * tan * aspect, (2 * pos.y / Screen.height - 1) * tan, 1);
            return new Ray(transform.position, (transform.rotation * dir).normalized);
        }

        /// <summary>Sends OnRenderImage(source, destination) with blank textures to the camera's enabled behaviours.</summary>
        public void Render()
        {
            var source = new RenderTexture();
            var destination = new RenderTexture();
            foreach (var b in gameObject.GetComponents<Behaviour>())
                if (b.live)
                    Messages.Send(b, "OnRenderImage", source, destination);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>Ray against the box turned and moved by the transform; a ray starting inside does not hit.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (ray.origin - transform.position) - center;
            Vector3 dir = ray.direction.normalized;
            Vector3 d = inv * dir;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            double near = double.NegativeInfinity, far = double.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float h = Math.Abs(hs[i]);
                if (Math.Abs(ds[i]) < 1e-9)
                {
                    if (os[i] < -h || os[i] > h)
                        return false;
                    continue;
                }
                double t1 = (-h - os[i]) / ds[i], t2 = (h - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near < 0 || near > maxDistance)
                return false;
            hitInfo.point = ray.origin + dir * (float)near;
            return true;
        }
    }
}

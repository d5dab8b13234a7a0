// Stand-in for the engine's Camera (UnityEngine): orthographic; screen/viewport/world points map through orthographicSize and the transform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in allCameras) { if (c.CompareTag("MainCamera")) return c; if (first == null) first = c; }
                return first;
            }
        }
        /// <summary>
        /// Gives the main camera here; in Unity, current is the camera being rendered and is null
        /// outside rendering.
        /// </summary>
        public static Camera current => main;
        public static Camera[] allCameras
        {
            get
            {
                var res = new List<Camera>();
                foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled) res.Add(c);
                return res.ToArray();
            }
        }
        public static int allCamerasCount => allCameras.Length;

        public float aspect => (float)pixelWidth / pixelHeight;
        public int pixelWidth => targetTexture != null && targetTexture.width > 0 ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null && targetTexture.height > 0 ? targetTexture.height : Screen.height;
        public Rect pixelRect => new Rect(0, 0, pixelWidth, pixelHeight);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        /// <summary>
        /// Always uses the orthographic mapping, even when orthographic is false; Unity projects
        /// with fieldOfView in that case.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = 2f * orthographicSize, w = h * aspect;
            return new Vector3(h == 0 ? 0.5f : l.x / w + 0.5f, h == 0 ? 0.5f : l.y / h + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = 2f * orthographicSize, w = h * aspect;
            return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * w, (v.y - 0.5f) * h, v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Ray ViewportPointToRay(Vector3 v) => new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
        /// <summary>
        /// Draws nothing; Unity renders the camera.
        /// </summary>
        public void Render() { }
    }
}

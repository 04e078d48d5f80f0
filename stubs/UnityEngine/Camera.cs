// Stand-in for UnityEngine.Camera: no drawing; keeps its settings and maps points between world and screen
// with a plain perspective or orthographic projection.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public partial class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Always Screen.width / Screen.height and read-only; Unity's aspect can be set and follows
        /// the camera's pixel rect.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get { return Engine.FindObjects(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        // Half extents of the view at distance z, in camera space.
        void Extents(float z, out float hx, out float hy)
        {
            hy = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            hx = hy * aspect;
        }

        /// <summary>
        /// Maps onto the whole Screen, ignoring the viewport rect and targetTexture size Unity
        /// would use.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hx, hy;
            Extents(p.z, out hx, out hy);
            if (hx == 0f || hy == 0f) return new Vector3(Screen.width / 2f, Screen.height / 2f, p.z);
            return new Vector3((p.x / hx + 1f) / 2f * Screen.width, (p.y / hy + 1f) / 2f * Screen.height, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float hx, hy;
            Extents(position.z, out hx, out hy);
            var p = new Vector3((position.x / Screen.width * 2f - 1f) * hx, (position.y / Screen.height * 2f - 1f) * hy, position.z);
            return transform.position + transform.rotation * p;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
    }
}

// Stand-in for Unity's UnityEngine.Camera: state plus the orthographic (or perspective) projection between world,
// viewport and screen points, from the camera transform; renders nothing, but calls OnPostRender each frame.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();
        public Camera() { cameras.Add(this); Hook(); }

        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        /// <summary>
        /// aspect is read-only here and always follows the fixed 1080x1920 Screen, unlike Unity,
        /// where it can be set.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c == null);
                Camera first = null;
                foreach (Camera c in cameras)
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                // When no enabled camera is tagged MainCamera, this stub still returns the first
                // active camera, or else any camera outside an asset, unlike Unity, which gives
                // null.
                return first ?? cameras.Find(c => !c.gameObject.IsAsset);
            }
        }
        static Camera[] Active { get { cameras.RemoveAll(c => c == null); return cameras.FindAll(c => c.isActiveAndEnabled).ToArray(); } }

        float HalfHeight(float depth) => orthographic ? orthographicSize : depth * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(v.z);
            return new Vector3(v.x / (2 * hh * aspect) + 0.5f, v.y / (2 * hh) + 0.5f, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2 * hh * aspect, (position.y - 0.5f) * 2 * hh, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        // Stand-in only: once a frame (EngineHost.Tick) every active camera "renders": GL's frame record is cleared,
        // then OnPostRender runs on the scripts of the camera's GameObject, as Unity calls it after drawing.
        static readonly Dictionary<System.Type, MethodInfo> postRender = new Dictionary<System.Type, MethodInfo>();
        static void Hook() { EngineHost.Tick -= Render; EngineHost.Tick += Render; }
        static void Render()
        {
            GL.NewFrame();
            foreach (Camera c in Active)
                foreach (MonoBehaviour mb in c.GetComponents<MonoBehaviour>())
                {
                    if (mb == null || !mb.isActiveAndEnabled) continue;
                    System.Type t = mb.GetType();
                    if (!postRender.TryGetValue(t, out MethodInfo m))
                        postRender[t] = m = t.GetMethod("OnPostRender", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
                    m?.Invoke(mb, null);
                }
        }
    }
}

// Stand-in for UnityEngine.Camera and CameraClearFlags (Unity engine), written from the calls src/ makes. Nothing is rendered; projections are plain math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public partial class Camera : Behaviour
    {
        internal static readonly LiveSet<Camera> s_All = new LiveSet<Camera>();

        float[] m_LayerCullDistances = new float[32];
        float m_Aspect = -1f;

        public Camera() { s_All.Add(this); }
        void Awake() { s_All.Add(this); }
        void OnEnable() { s_All.Add(this); }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in s_All.Snapshot(new List<Camera>(), WorldLoop.Live))
                    if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public bool layerCullSpherical { get; set; }

        // Copies in and out, as Unity does: a change to the array only counts once it is assigned back.
        public float[] layerCullDistances
        {
            get => (float[])m_LayerCullDistances.Clone();
            set
            {
                if (value == null || value.Length != 32) throw new UnityException("Array needs to contain exactly 32 floats for layerCullDistances.");
                m_LayerCullDistances = (float[])value.Clone();
            }
        }

        float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect
        {
            get { Rect r = rect; float w = TargetWidth, h = TargetHeight; return new Rect(r.x * w, r.y * h, r.width * w, r.height * h); }
            set { float w = TargetWidth, h = TargetHeight; rect = new Rect(w > 0 ? value.x / w : 0f, h > 0 ? value.y / h : 0f, w > 0 ? value.width / w : 0f, h > 0 ? value.height / h : 0f); }
        }
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set => m_Aspect = value;
        }

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, where Render draws the camera's view into its
        /// target at once.
        /// </summary>
        public void Render() { }

        // ---- projections: view space looks along the camera's forward, screen y up ----

        float TanHalf => (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);

        Vector3 ViewportToLocal(Vector3 v)
        {
            float x = 2f * v.x - 1f, y = 2f * v.y - 1f;
            if (orthographic) return new Vector3(x * orthographicSize * aspect, y * orthographicSize, v.z);
            float t = TanHalf;
            return new Vector3(x * t * aspect * v.z, y * t * v.z, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + transform.rotation * ViewportToLocal(position);
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = local.z;
            if (orthographic)
                return new Vector3((local.x / (orthographicSize * aspect) + 1f) * 0.5f, (local.y / orthographicSize + 1f) * 0.5f, z);
            float d = Math.Abs(z) < 1e-6f ? (z < 0f ? -1e-6f : 1e-6f) : z;
            float t = TanHalf;
            return new Vector3((local.x / (d * t * aspect) + 1f) * 0.5f, (local.y / (d * t) + 1f) * 0.5f, z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width > 0f ? (position.x - p.x) / p.width : 0f, p.height > 0f ? (position.y - p.y) / p.height : 0f, position.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        // The ray starts on the near plane.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : near - transform.position;
            return new Ray(near, dir);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}

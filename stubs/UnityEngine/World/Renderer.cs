// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, LODGroup, LOD and Rendering.ShadowCastingMode (Unity engine), written from the calls src/ makes. Nothing is drawn; materials and settings are kept.
using System;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        [NonSerialized] bool[] m_Owned = new bool[0];
        bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// Here it is true whenever the renderer is enabled on an active object, whereas in Unity
        /// it is true only while some camera, the scene view included, sees the renderer.
        /// </summary>
        public bool isVisible => m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy;
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0) { m_Materials = new Material[1]; m_Owned = new bool[1]; }
                m_Materials[0] = value;
                m_Owned[0] = false;
            }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_Owned = new bool[m_Materials.Length];
            }
        }

        // The first get gives this renderer its own copy of the shared material (named "... (Instance)").
        Material Own(int i)
        {
            if (!m_Owned[i])
            {
                Material src = m_Materials[i];
                Material copy = src != null ? new Material(src) : new Material(Shader.Find("Standard"));
                copy.name = (src != null ? src.name : "Default-Material") + " (Instance)";
                m_Materials[i] = copy;
                m_Owned[i] = true;
            }
            return m_Materials[i];
        }
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) { m_Materials = new Material[1]; m_Owned = new bool[1]; }
                return Own(0);
            }
            set { sharedMaterial = value; m_Owned[0] = value != null; }
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Own(i);
                return (Material[])m_Materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                for (int i = 0; i < m_Owned.Length; i++) m_Owned[i] = m_Materials[i] != null;
            }
        }

        // World bounds: the mesh's bounds through the transform, or a unit box at the object scaled by it.
        public Bounds bounds
        {
            get
            {
                Mesh m = BoundsMesh();
                if (m != null && m.vertexCount > 0) { Bounds mb = m.bounds; return Collider.BoxBounds(transform, mb.center, mb.size); }
                return Collider.BoxBounds(transform, Vector3.zero, Vector3.one);
            }
        }
        internal virtual Mesh BoundsMesh() => null;
    }

    public partial class MeshRenderer : Renderer
    {
        internal override Mesh BoundsMesh()
        {
            var f = m_GameObject != null ? m_GameObject.GetComponent<MeshFilter>() : null;
            return f != null ? f.sharedMesh : null;
        }
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        internal override Mesh BoundsMesh() => sharedMesh;
    }

    public partial class MeshFilter : Component
    {
        Mesh m_Shared;
        [NonSerialized] bool m_Owned;

        public Mesh sharedMesh { get => m_Shared; set { m_Shared = value; m_Owned = false; } }
        // The first get gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (!m_Owned || m_Shared == null)
                {
                    m_Shared = m_Shared != null ? m_Shared.Copy() : new Mesh();
                    m_Owned = true;
                }
                return m_Shared;
            }
            set { m_Shared = value; m_Owned = value != null; }
        }
    }

    public partial struct LOD
    {
        public float screenRelativeTransitionHeight;
        public float fadeTransitionWidth;
        public Renderer[] renderers;
        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
            fadeTransitionWidth = 0f;
        }
    }

    public partial class LODGroup : Component
    {
        LOD[] m_Lods = new LOD[0];

        public bool enabled { get; set; } = true;
        public float size { get; set; } = 1f;
        public int forcedLOD { get; private set; } = -1;
        /// <summary>
        /// Empty in this stub, so size keeps its value, whereas Unity recomputes the group's bounds
        /// and size from its renderers.
        /// </summary>
        public void RecalculateBounds() { }
    }
}

// Stand-in for the Unity engine's Renderer, MeshRenderer, SkinnedMeshRenderer and MeshFilter: blank
// components that keep their materials, mesh and switches. As in the engine, reading
// Renderer.material (or MeshFilter.mesh) gives this renderer its own copy of the shared asset.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [NonSerialized] private bool m_Instanced;

        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isVisible
        {
            // Unity's isVisible is true only while some camera sees the renderer. Here it checks
            // only that the renderer is enabled and its object is active in the hierarchy, so an
            // enabled renderer that is off screen still reads as visible.
            get { return m_Enabled && gameObject.activeInHierarchy; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                SetFirst(value);
                m_Instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instanced = false;
            }
        }

        public Material material
        {
            get
            {
                Instance();
                return sharedMaterial;
            }
            set
            {
                SetFirst(value);
                m_Instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instanced = true;
            }
        }

        // World bounds: the mesh bounds (or a unit cube) placed by the transform.
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                Bounds local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                return ShapeMath.BoxBounds(transform, local.center, local.size);
            }
        }

        private void SetFirst(Material value)
        {
            // Arrays are replaced, never written in place, so clones never share them.
            Material[] list = m_Materials.Length == 0 ? new Material[1] : (Material[])m_Materials.Clone();
            list[0] = value;
            m_Materials = list;
        }

        private void Instance()
        {
            if (m_Instanced)
            {
                return;
            }
            Material[] list = new Material[m_Materials.Length];
            for (int i = 0; i < list.Length; i++)
            {
                if (m_Materials[i] != null)
                {
                    list[i] = new Material(m_Materials[i]);
                    list[i].name = m_Materials[i].name + " (Instance)";
                }
            }
            m_Materials = list;
            m_Instanced = true;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_SharedMesh;
        [NonSerialized] private bool m_Instanced;

        public Mesh sharedMesh
        {
            get { return m_SharedMesh; }
            set
            {
                m_SharedMesh = value;
                m_Instanced = false;
            }
        }

        public Mesh mesh
        {
            get
            {
                if (!m_Instanced && m_SharedMesh != null)
                {
                    m_SharedMesh = new Mesh(m_SharedMesh);
                }
                m_Instanced = true;
                return m_SharedMesh;
            }
            set
            {
                m_SharedMesh = value;
                m_Instanced = true;
            }
        }
    }
}

// Stand-in for UnityEngine.Renderer and UnityEngine.MeshRenderer: hold the materials and render
// settings src sets; nothing is drawn. `material`/`materials` hand out this renderer's own copies of
// the shared materials on first use, as the engine does.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private Material[] m_Materials = new Material[0];
        private bool instanced;

        [field: SerializeField]
        public bool enabled { get; set; } = true;
        [field: SerializeField]
        public int lightmapIndex { get; set; } = -1;
        [field: SerializeField]
        public Vector4 lightmapScaleOffset { get; set; }
        [field: SerializeField]
        public bool receiveShadows { get; set; } = true;
        [field: SerializeField]
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        [field: SerializeField]
        public bool useLightProbes { get; set; } = true;
        [field: SerializeField]
        public int sortingLayerID { get; set; }
        [field: SerializeField]
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                SetFirst(value);
                instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = (Material[])value.Clone();
                instanced = false;
            }
        }

        /// <summary>This renderer's own copy of the first material (a blank one when it has none).</summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
                }
                return materials[0];
            }
            set
            {
                MakeInstances();
                SetFirst(value);
            }
        }

        /// <summary>This renderer's own copies of all its materials.</summary>
        public Material[] materials
        {
            get
            {
                MakeInstances();
                return (Material[])m_Materials.Clone();
            }
        }

        /// <summary>World box around the MeshFilter's mesh (empty at the position when there is none).</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = mesh.bounds;
                Vector3 c = local.center;
                Vector3 e = local.extents;
                Bounds world = new Bounds(transform.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    world.Encapsulate(transform.TransformPoint(c + corner));
                }
                return world;
            }
        }

        private void MakeInstances()
        {
            if (instanced)
            {
                return;
            }
            for (int i = 0; i < m_Materials.Length; i++)
            {
                if (m_Materials[i] != null)
                {
                    m_Materials[i] = m_Materials[i].Copy();
                }
            }
            instanced = true;
        }

        private void SetFirst(Material value)
        {
            if (m_Materials.Length == 0)
            {
                m_Materials = new Material[1];
            }
            m_Materials[0] = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}

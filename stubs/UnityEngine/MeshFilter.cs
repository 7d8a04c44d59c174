// Stand-in for UnityEngine.MeshFilter: holds the object's mesh. `mesh` hands out this filter's own
// copy of the shared mesh on first use, as the engine does.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        [SerializeField]
        private Mesh m_Mesh;
        private bool instanced;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set
            {
                m_Mesh = value;
                instanced = false;
            }
        }

        public Mesh mesh
        {
            get
            {
                if (!instanced)
                {
                    m_Mesh = m_Mesh != null ? m_Mesh.Copy() : new Mesh();
                    instanced = true;
                }
                return m_Mesh;
            }
        }
    }
}

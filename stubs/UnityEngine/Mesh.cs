// Stand-in for UnityEngine.Mesh: vertex, normal, uv and triangle arrays with their bounds. The
// getters hand out copies, as the engine's do; setting vertices recomputes the bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector2[] m_Uv = new Vector2[0];
        private List<int[]> subMeshes = new List<int[]> { new int[0] };
        private Bounds m_Bounds;

        public Mesh()
        {
        }

        /// <summary>A copy with the same arrays (what MeshFilter.mesh hands out).</summary>
        internal Mesh Copy()
        {
            Mesh copy = new Mesh();
            copy.name = name + " Instance";
            copy.m_Vertices = vertices;
            copy.m_Normals = normals;
            copy.m_Uv = uv;
            copy.subMeshes = new List<int[]>();
            foreach (int[] triangles in subMeshes)
            {
                copy.subMeshes.Add((int[])triangles.Clone());
            }
            copy.m_Bounds = m_Bounds;
            return copy;
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            // Any length is accepted here. Unity rejects a normals array whose length differs from
            // the vertex count with an out-of-bounds error.
            set { m_Normals = (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            // Any length is accepted here. Unity rejects a uv array whose length differs from the
            // vertex count with an out-of-bounds error.
            set { m_Uv = (Vector2[])value.Clone(); }
        }

        /// <summary>Setting the triangles makes them the only submesh.</summary>
        public int[] triangles
        {
            // This stub has no getter and does not check the indices against the vertex count. In
            // Unity, triangles can also be read, and indices past the last vertex are rejected
            // with an error.
            set { subMeshes = new List<int[]> { (int[])value.Clone() }; }
        }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
        }

        public Bounds bounds
        {
            get { return m_Bounds; }
        }

        public int[] GetTriangles(int submesh)
        {
            return (int[])subMeshes[submesh].Clone();
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            // Here the list grows to fit any submesh index. Unity instead logs an out-of-bounds
            // error when the index is not below subMeshCount and leaves the mesh unchanged.
            while (subMeshes.Count <= submesh)
            {
                subMeshes.Add(new int[0]);
            }
            subMeshes[submesh] = (int[])triangles.Clone();
        }

        private void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = m_Vertices[0];
            Vector3 max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            m_Bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>Each vertex normal is the normalized sum of the normals of the faces that use it.</summary>
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[m_Vertices.Length];
            foreach (int[] triangles in subMeshes)
            {
                for (int i = 0; i + 2 < triangles.Length; i += 3)
                {
                    Vector3 a = m_Vertices[triangles[i]];
                    Vector3 face = Vector3.Cross(m_Vertices[triangles[i + 1]] - a, m_Vertices[triangles[i + 2]] - a);
                    for (int k = 0; k < 3; k++)
                    {
                        sums[triangles[i + k]] += face;
                    }
                }
            }
            m_Normals = new Vector3[sums.Length];
            for (int i = 0; i < sums.Length; i++)
            {
                m_Normals[i] = sums[i].normalized;
            }
        }
    }
}

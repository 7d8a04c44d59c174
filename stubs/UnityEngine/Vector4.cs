// Stand-in for UnityEngine.Vector4: four floats (src only stores lightmap scale/offset values in it).
namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}

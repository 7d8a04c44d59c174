// Stand-in for UnityEngine.Vector4: src only copies a lightmap scale/offset value of this type from
// one field to a renderer's property, reading none of its parts.
namespace UnityEngine
{
    public struct Vector4
    {
    }
}

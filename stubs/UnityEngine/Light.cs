// Stand-in for UnityEngine.Light: a light component holding its settings; nothing is lit.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        [field: SerializeField]
        public int bakedIndex { get; set; }
    }
}

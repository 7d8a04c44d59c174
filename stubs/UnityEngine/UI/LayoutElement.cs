// Stand-in for UnityEngine.UI.LayoutElement: holds the preferred size src sets; no layout runs.
namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
        [field: SerializeField]
        public float preferredWidth { get; set; } = -1f;
        [field: SerializeField]
        public float preferredHeight { get; set; } = -1f;
    }
}

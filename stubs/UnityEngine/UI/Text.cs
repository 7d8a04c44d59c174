// Stand-in for UnityEngine.UI.Text: a UI text component holding its text; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        [field: SerializeField]
        public string text { get; set; } = "";
    }
}

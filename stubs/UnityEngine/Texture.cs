// Stand-in for UnityEngine.Texture and UnityEngine.RenderTexture: image sizes; a render texture holds
// no pixels because nothing is rendered.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        internal RenderTexture(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }
    }
}

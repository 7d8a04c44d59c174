// Stand-in for UnityEngine.RuntimePlatform: the platforms Application.platform tells apart.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer
    }
}

// Stand-in for UnityEngine.HideFlags: editor visibility flags; src only sets HideAndDontSave, which
// changes nothing here. None is the default (and lets XmlSerializer write an Object).
namespace UnityEngine
{
    public enum HideFlags
    {
        None,
        HideAndDontSave,
    }
}

// Stand-in for UnityEngine.ScriptableObject: a data asset outside any scene. CreateInstance sends
// Awake and OnEnable when the class declares them; the public parameterless constructor lets
// Resources.Load read one from XML.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            EngineLoop.Send(instance, "Awake");
            EngineLoop.Send(instance, "OnEnable");
            return instance;
        }
    }
}

// Stand-in for UnityEngine.Animator: keeps the parameters, the state src asks to play and the speed;
// nothing animates, so a trigger stays set until the host takes it.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private string state;

        [field: SerializeField]
        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        /// <summary>
        /// A bool's value, or whether a trigger is set and not yet taken.
        /// </summary>
        public bool GetBool(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && (bool)value;
        }

        public void ResetTrigger(string name)
        {
            parameters[name] = false;
        }

        public void Play(string stateName)
        {
            state = stateName;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
        }
    }
}

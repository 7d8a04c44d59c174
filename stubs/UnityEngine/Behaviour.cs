// Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled. For
// MonoBehaviours, enabling or disabling on an active scene object sends OnEnable/OnDisable.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (m_GameObject is null || !m_GameObject.Running)
                    return;
                if (value)
                    Activate();
                else
                    Deactivate(false);
            }
        }
    }
}

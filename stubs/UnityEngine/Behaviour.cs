// Stand-in for Unity's Behaviour (UnityEngine core module): the enabled flag.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        // OnEnable/OnDisable run when this changes while the object is active in the hierarchy.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_GameObject != null && m_GameObject.activeInHierarchy && m_Awoken)
                {
                    if (value)
                    {
                        Engine.ActivateComponent(this);
                    }
                    else
                    {
                        Engine.DeactivateComponent(this);
                    }
                }
            }
        }

        internal override bool IsEnabledFlag { get { return m_Enabled; } }
    }
}

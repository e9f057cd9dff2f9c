// Stand-in for Unity's Animator, AnimatorControllerParameter and AnimatorStateInfo (UnityEngine animation module): parameters and a current state, no animation.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private const string DefaultState = "idle";

        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private float m_Speed = 1f;

        private readonly List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();

        // Current value of each parameter by name: bool for bools and triggers (true = trigger set).
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        // Name of the state the animator is in; nothing moves it but tests and Rebind.
        internal string StateName = DefaultState;

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public int parameterCount
        {
            get { return m_Parameters.Count; }
        }

        public AnimatorControllerParameter GetParameter(int index)
        {
            return m_Parameters[index];
        }

        public void SetBool(string name, bool value)
        {
            DeclareParameter(name);
            Values[name] = value;
        }

        public void SetTrigger(string name)
        {
            DeclareParameter(name);
            Values[name] = true;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(StateName);
        }

        // Back to the default state with every parameter at its default.
        public void Rebind()
        {
            Values.Clear();
            StateName = DefaultState;
        }

        // A parameter the controller declares, as the asset would.
        internal void DeclareParameter(string name)
        {
            foreach (AnimatorControllerParameter parameter in m_Parameters)
            {
                if (parameter.name == name)
                {
                    return;
                }
            }
            m_Parameters.Add(new AnimatorControllerParameter { name = name });
        }
    }

    public class AnimatorControllerParameter
    {
        public string name { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;

        internal AnimatorStateInfo(string name)
        {
            m_Name = name;
        }

        public bool IsName(string name)
        {
            return m_Name == name;
        }
    }
}

// Stand-in for Unity's FormerlySerializedAsAttribute (UnityEngine.Serialization).
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// Unity exposes this name through an oldName property; this stub gives no getter.
        /// </summary>
        private readonly string m_oldName;

        public FormerlySerializedAsAttribute(string oldName)
        {
            m_oldName = oldName;
        }
    }
}

// Stand-in for Unity's Object (UnityEngine core module): fake null, Instantiate, Destroy, FindObjectOfType.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object compares equal to null and converts to false, as in Unity. Its name stays
    /// readable here, though, while Unity throws a MissingReferenceException. Hashing uses
    /// reference identity instead of Unity's instance ID.
    /// </summary>
    public class Object
    {
        private string m_Name;
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        // A destroyed object compares equal to null and converts to false (Unity's fake null).
        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && m_Destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return (m_Destroyed ? "null" : name) + " (" + GetType().FullName + ")";
        }

        // At the end of the current frame (Engine.Frame).
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.QueueDestroy(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.DestroyNow(obj);
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, position, rotation);
        }

        // The first live component of that type on an object active in the hierarchy, or null.
        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in Engine.s_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed && c.gameObject.activeInHierarchy)
                {
                    return c;
                }
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }
    }
}

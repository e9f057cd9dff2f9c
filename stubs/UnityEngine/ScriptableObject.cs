// Stand-in for Unity's ScriptableObject (UnityEngine core module): data assets outside scenes.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Engine.RegisterAsset(so);
            return so;
        }
    }
}

// Stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass; AndroidJNI module): calls are recorded and nothing answers, so the HMS billing stays unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // No Java runs here: static calls are only recorded, nothing ever answers (billing stays unpaid).
    public class AndroidJavaObject
    {
        // Every CallStatic as "className.method(arg, ...)", in call order.
        internal static List<string> Calls = new List<string>();

        private readonly string className;

        static AndroidJavaObject()
        {
            Engine.Resetting += ResetState;
        }

        private static void ResetState()
        {
            Calls.Clear();
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Calls.Add(className + "." + methodName + "(" + string.Join(", ", args.Select(arg => Convert.ToString(arg))) + ")");
        }

        // A blank object standing for the Java field's value.
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(FieldType).IsAssignableFrom(typeof(AndroidJavaObject)))
            {
                return (FieldType)(object)new AndroidJavaObject(className + "." + fieldName);
            }
            return default(FieldType);
        }

        public override string ToString()
        {
            return className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

// Stand-in for Unity's Instantiate internals (engine serialization): deep copy with reference remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        // Unity's serializer stops nesting plain classes at this depth.
        private const int MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null)
            {
                Object copy = original is ScriptableObject
                    ? ScriptableObject.CreateInstance(original.GetType())
                    : (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            GameObject clone;
            Engine.BeginDefer();
            try
            {
                clone = CloneHierarchy(source, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, (Component)pair.Value, map, 0);
                    }
                }
                clone.name = source.name + "(Clone)";
                Transform t = clone.m_Transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                if (placed)
                {
                    t.position = position;
                    t.rotation = rotation;
                }
                else if (parent == null)
                {
                    t.position = source.m_Transform.position;
                    t.rotation = source.m_Transform.rotation;
                }
            }
            finally
            {
                Engine.EndDefer();
            }
            return (Object)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.m_ActiveSelf = source.m_ActiveSelf;
            clone.layer = source.layer;
            map[source] = clone;

            RectTransform from = source.m_Transform;
            RectTransform to = clone.m_Transform;
            map[from] = to;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            to.m_AnchorMin = from.m_AnchorMin;
            to.m_AnchorMax = from.m_AnchorMax;
            to.m_SizeDelta = from.m_SizeDelta;
            to.m_Pivot = from.m_Pivot;

            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).m_Enabled = b.m_Enabled;
                }
                clone.AttachComponent(copy);
                map[c] = copy;
            }

            foreach (Transform child in from.m_Children)
            {
                GameObject childClone = CloneHierarchy(child.m_GameObject, map);
                Transform ct = childClone.m_Transform;
                childClone.m_Scene.roots.Remove(childClone);
                ct.m_Parent = to;
                to.m_Children.Add(ct);
            }
            return clone;
        }

        // Unity objects of the stand-in's own types copy all their fields (like Unity's native
        // components); the game's types and all plain classes copy their serialized fields:
        // public or [SerializeField], not [NonSerialized], not readonly.
        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            bool unityObject = source is Object;
            for (Type t = source.GetType(); t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
            {
                bool allFields = unityObject && t.Assembly == typeof(Cloner).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !CanCopy(f.FieldType))
                    {
                        continue;
                    }
                    if (!allFields && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    f.SetValue(target, Copy(f.GetValue(source), f.FieldType, map, depth));
                }
            }
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        // The types Unity serializes; fields of other types keep the copy's own initial value.
        private static bool CanCopy(Type type)
        {
            if (typeof(Object).IsAssignableFrom(type) || IsPlainData(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                // Arrays and lists of arrays or lists pass here, so jagged arrays and nested lists
                // are copied, while Unity's serializer does not serialize such nested collections
                // and leaves those fields at the copy's initial value.
                return type.GetArrayRank() == 1 && CanCopy(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return CanCopy(type.GetGenericArguments()[0]);
            }
            return IsSerializablePlainType(type);
        }

        private static object Copy(object value, Type type, Dictionary<object, object> map, int depth)
        {
            // A [Serializable] plain-class field holding null stays null in the copy, while
            // Unity's serializer fills such a field with a new default instance.
            if (value == null || IsPlainData(type))
            {
                return value;
            }
            if (value is Object)
            {
                return map.TryGetValue(value, out object mapped) ? mapped : value;
            }
            if (depth > MaxDepth)
            {
                return null;
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array from = (Array)value;
                if (IsPlainData(element))
                {
                    return from.Clone();
                }
                Array to = Array.CreateInstance(element, from.Length);
                for (int i = 0; i < from.Length; i++)
                {
                    to.SetValue(Copy(from.GetValue(i), element, map, depth + 1), i);
                }
                return to;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList from = (IList)value;
                IList to = (IList)Activator.CreateInstance(type, from.Count);
                foreach (object item in from)
                {
                    to.Add(Copy(item, element, map, depth + 1));
                }
                return to;
            }
            // A [Serializable] class or struct: copied field by field.
            Type actual = value.GetType();
            // The copy keeps the value's runtime type, while Unity, without [SerializeReference],
            // serializes by the field's declared type and loses any derived class's data.
            object copy = actual.IsValueType ? value : CreatePlain(actual);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        private static readonly Dictionary<Type, bool> s_PlainData = new Dictionary<Type, bool>();

        // Copied as a value: primitives, enums, strings and structs made only of those.
        private static bool IsPlainData(Type type)
        {
            // Decimal is copied here, though Unity does not serialize decimal fields.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
            {
                return true;
            }
            if (!type.IsValueType)
            {
                return false;
            }
            // Any struct made only of plain data counts as copyable, even without [Serializable],
            // while Unity leaves a custom struct lacking that attribute at its default.
            if (s_PlainData.TryGetValue(type, out bool plain))
            {
                return plain;
            }
            s_PlainData[type] = false;
            plain = true;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!IsPlainData(f.FieldType))
                {
                    plain = false;
                    break;
                }
            }
            s_PlainData[type] = plain;
            return plain;
        }

        private static bool IsSerializablePlainType(Type type)
        {
            if (!type.IsSerializable && !(type.IsValueType && type.Assembly == typeof(Cloner).Assembly))
            {
                return false;
            }
            string ns = type.Namespace ?? "";
            return type.Assembly != typeof(object).Assembly && !ns.StartsWith("System");
        }

        private static object CreatePlain(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}

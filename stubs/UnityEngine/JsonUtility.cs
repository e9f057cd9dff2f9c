// Stand-in for Unity's JsonUtility (UnityEngine JSONSerializeModule), on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    // Unity's serializer rules: public and [SerializeField] instance fields (not readonly, not
    // [NonSerialized]) of [Serializable] types; no properties, delegates or dictionaries; enums as
    // numbers; null strings, arrays and objects are written empty; UnityEngine.Object fields are skipped.
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream))
            {
                WriteObject(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            // Types derived from UnityEngine.Object are created here like any other type, whereas
            // Unity's FromJson refuses them and leaves such objects to FromJsonOverwrite.
            object target = NewInstance(typeof(T));
            FromJsonOverwrite(json, target);
            return (T)target;
        }

        // Fills an existing object; Resources.Load uses it for ScriptableObject assets.
        internal static void FromJsonOverwrite(string json, object target)
        {
            // Unity's FromJsonOverwrite is public; here only this assembly can call it.
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                ReadFields(document.RootElement, target);
            }
        }

        private static List<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (t.Assembly == typeof(JsonUtility).Assembly && typeof(Object).IsAssignableFrom(t))
                {
                    break;
                }
                chain.Insert(0, t);
            }
            var fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsInitOnly
                        && !field.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(field.FieldType))
                    {
                        fields.Add(field);
                    }
                }
            }
            return fields;
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum)
            {
                return type != typeof(IntPtr) && type != typeof(UIntPtr);
            }
            Type element = ElementType(type);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializable(element);
            }
            // Generic types other than List<T> are refused here, whereas Unity's serializer also
            // takes fields of closed generic [Serializable] types; Unity also writes
            // UnityEngine.Object fields as an object holding an instance ID instead of leaving
            // them out.
            if (typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)
                || type.IsGenericType || type.IsAbstract || type.IsInterface || type.IsPointer)
            {
                return false;
            }
            if (type.Assembly == typeof(JsonUtility).Assembly && type.IsValueType)
            {
                return true;
            }
            return type.IsDefined(typeof(SerializableAttribute), false)
                && (type.Namespace == null || !type.Namespace.StartsWith("System"));
        }

        // Element type of a one-dimensional array or List<T>, else null.
        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        private static object NewInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private static void WriteObject(Utf8JsonWriter writer, object obj)
        {
            writer.WriteStartObject();
            foreach (FieldInfo field in SerializedFields(obj.GetType()))
            {
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.GetValue(obj), field.FieldType);
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type)
        {
            Type element = ElementType(type);
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float))
            {
                float f = (float)value;
                if (float.IsFinite(f))
                {
                    writer.WriteNumberValue(f);
                }
                else
                {
                    writer.WriteStringValue(f.ToString(CultureInfo.InvariantCulture));
                }
            }
            else if (type == typeof(double))
            {
                double d = (double)value;
                if (double.IsFinite(d))
                {
                    writer.WriteNumberValue(d);
                }
                else
                {
                    writer.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                }
            }
            else if (type == typeof(ulong))
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (type == typeof(char))
            {
                writer.WriteNumberValue((char)value);
            }
            else if (type.IsPrimitive || type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (element != null)
            {
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        WriteValue(writer, item, element);
                    }
                }
                writer.WriteEndArray();
            }
            else if (value == null)
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
            else
            {
                WriteObject(writer, value);
            }
        }

        private static void ReadFields(JsonElement json, object target)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (json.TryGetProperty(field.Name, out JsonElement value))
                {
                    field.SetValue(target, ReadValue(value, field.FieldType, field.GetValue(target)));
                }
            }
        }

        private static object ReadValue(JsonElement json, Type type, object existing)
        {
            Type element = ElementType(type);
            if (json.ValueKind == JsonValueKind.Null)
            {
                return existing;
            }
            if (type == typeof(string))
            {
                return json.GetString();
            }
            if (type == typeof(bool))
            {
                return json.GetBoolean();
            }
            if (type == typeof(float))
            {
                return json.ValueKind == JsonValueKind.String ? float.Parse(json.GetString(), CultureInfo.InvariantCulture) : json.GetSingle();
            }
            if (type == typeof(double))
            {
                return json.ValueKind == JsonValueKind.String ? double.Parse(json.GetString(), CultureInfo.InvariantCulture) : json.GetDouble();
            }
            if (type == typeof(ulong))
            {
                return json.GetUInt64();
            }
            if (type.IsPrimitive || type.IsEnum)
            {
                long number = json.TryGetInt64(out long whole) ? whole : (long)json.GetDouble();
                return type.IsEnum ? Enum.ToObject(type, number) : Convert.ChangeType(number, type);
            }
            if (element != null)
            {
                var items = new List<object>();
                foreach (JsonElement item in json.EnumerateArray())
                {
                    items.Add(ReadValue(item, element, null));
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            object target = existing ?? NewInstance(type);
            ReadFields(json, target);
            return target;
        }
    }
}

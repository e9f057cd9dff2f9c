// Host: plays the Unity editor's part for the blank placeholder scenes. A scene's serialized fields that
// nobody assigned get what Unity's deserializer and a blank prefab would give them: "" for strings, empty
// arrays and lists, new [Serializable] objects, and a blank object of the field's type for references.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Placeholder
{
    // The component a field of an abstract or base type gets.
    static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>
    {
        { typeof(Graphic), typeof(Image) },
        { typeof(MaskableGraphic), typeof(Image) },
        { typeof(TMP_Text), typeof(TextMeshProUGUI) },
        { typeof(Selectable), typeof(Button) },
        { typeof(Collider), typeof(BoxCollider) },
        { typeof(Renderer), typeof(MeshRenderer) },
    };

    // Components that a blank object of a type carries with it, as Unity's stock UI objects do.
    static readonly Dictionary<Type, Type[]> Companions = new Dictionary<Type, Type[]>
    {
        { typeof(Button), new[] { typeof(Image) } },
        { typeof(TextSource), new[] { typeof(TextMeshProUGUI) } },
    };

    // What the game itself hands these fields at run time (Setup, Spawn): a scene leaves them empty.
    static readonly Type[] SetAtRunTime =
    {
        typeof(BuildingSite), typeof(BuildingBehaviour), typeof(DinoBehaviour), typeof(WorldBehaviour),
    };

    const int MaxDepth = 6;

    static readonly Assembly GameAssembly = typeof(Game).Assembly;

    /// <summary>A new GameObject under parent (or a scene root) with the given components.</summary>
    public static GameObject Object(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
            go.layer = parent.gameObject.layer;
        }
        foreach (var type in components)
        {
            Add(go, type);
        }
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return (T)Add(go, typeof(T));
    }

    static Component Add(GameObject go, Type type)
    {
        if (Concrete.TryGetValue(type, out var concrete))
        {
            type = concrete;
        }
        var component = go.GetComponent(type) ?? go.AddComponent(type);
        if (Companions.TryGetValue(type, out var companions))
        {
            foreach (var companion in companions)
            {
                if (go.GetComponent(companion) == null)
                {
                    go.AddComponent(companion);
                }
            }
        }
        if (type == typeof(Button) && go.GetComponentInChildren<TMP_Text>(true) == null)
        {
            Object("Text", go.transform, typeof(TextMeshProUGUI));
        }
        return component;
    }

    /// <summary>Fills every unassigned serialized field of every component under root.</summary>
    public static void Fill(GameObject root)
    {
        var depth = new Dictionary<GameObject, int>();
        var queue = new Queue<Component>(root.GetComponentsInChildren<Component>(true));
        var done = new HashSet<Component>();
        while (queue.Count > 0)
        {
            var component = queue.Dequeue();
            if (component == null || component.GetType().Assembly != GameAssembly || !done.Add(component))
            {
                continue;
            }
            int level = depth.TryGetValue(component.gameObject, out var d) ? d : 0;
            FillObject(component, component.GetType(), component.gameObject, level, 0, created =>
            {
                depth[created] = level + 1;
                foreach (var c in created.GetComponentsInChildren<Component>(true))
                {
                    queue.Enqueue(c);
                }
            });
        }
    }

    static void FillObject(object target, Type type, GameObject owner, int level, int nesting, Action<GameObject> created)
    {
        foreach (var field in SerializedFields(type))
        {
            var value = field.GetValue(target);
            var filled = Value(field.FieldType, value, field.Name, owner, level, nesting, created);
            if (!ReferenceEquals(filled, value))
            {
                field.SetValue(target, filled);
            }
        }
    }

    static object Value(Type type, object value, string name, GameObject owner, int level, int nesting, Action<GameObject> created)
    {
        if (type == typeof(string))
        {
            return value ?? "";
        }
        if (type.IsArray)
        {
            return value ?? Array.CreateInstance(type.GetElementType(), 0);
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return value ?? Activator.CreateInstance(type);
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            if (value is UnityEngine.Object obj && obj != null)
            {
                return value;
            }
            return level < MaxDepth ? Blank(type, name, owner, created) : value;
        }
        if (value == null && nesting < 3 && IsSerializableClass(type))
        {
            value = Activator.CreateInstance(type);
        }
        if (value != null && type.Assembly == GameAssembly && !type.IsEnum && nesting < 3 && IsSerializableClass(type))
        {
            FillObject(value, type, owner, level, nesting + 1, created);
        }
        return value;
    }

    static object Blank(Type type, string name, GameObject owner, Action<GameObject> created)
    {
        if (typeof(ScriptableObject).IsAssignableFrom(type))
        {
            // A blank asset holds what Unity's deserializer gives its fields ("" and empty arrays), no references.
            var asset = ScriptableObject.CreateInstance(type);
            FillObject(asset, type, owner, MaxDepth, 0, created);
            return asset;
        }
        if (type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform))
        {
            var go = Object(name, owner.transform);
            created(go);
            return type == typeof(GameObject) ? (object)go : go.transform;
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            if (Array.IndexOf(SetAtRunTime, type) >= 0)
            {
                return null;
            }
            var unique = Unique(type);
            if (unique != null)
            {
                return unique;
            }
            var go = Object(name, owner.transform);
            var component = Add(go, type);
            created(go);
            return component;
        }
        // Art and other assets: a blank one.
        return type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(type);
    }

    // Views exist once: a field of their type points at the one already there.
    static Component Unique(Type type)
    {
        bool unique = typeof(GuiView).IsAssignableFrom(type) || type == typeof(GuiViews);
        if (!unique)
        {
            return null;
        }
        return Engine.FindAll<Component>(true).FirstOrDefault(c => c.GetType() == type);
    }

    static bool IsSerializableClass(Type type)
    {
        return (type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly != GameAssembly)
            && (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null);
    }

    static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
        {
            foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType))
                {
                    continue;
                }
                if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                {
                    yield return field;
                }
            }
        }
    }
}

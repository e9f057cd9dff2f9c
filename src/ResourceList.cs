/*
 * Generic base for list assets. Each subclass Ts is loaded from Resources under its own class
 * name, and its entries are cached in statics, with a name dictionary built on first use. Statics
 * exist per closed generic type, so each list keeps its own cache. Reload clears all three caches
 * so that the next access loads again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceList<T, Ts> : ScriptableObject where T : ResourceType where Ts : ResourceList<T, Ts> {
    public T[] SerializeList;
    static T[] list;
    static Ts instance;
    static Dictionary<string, T> dictionary;

    public static T[] List {
        get {
            if(list == null) {
                list = Instance.SerializeList;
            }

            return list;
        }
    }

    public static Dictionary<string, T> Dictionary {
        get {
            if (dictionary == null) {
                dictionary = new Dictionary<string, T>();
                for(int i = 0; i < List.Length;i++) {
                    // With duplicate names, the later entry wins.
                    dictionary[List[i].Name] = List[i];
                }
            }

            return dictionary;
        }
    }

    public static Ts Instance {
        get {
            if (instance == null) {
                // The asset must be named exactly like the subclass, for example Techs.
                instance = Resources.Load<Ts>(typeof(Ts).Name);
            }
            return instance;
        }
    }

    public static T ByName(string name) {
        if(name == null) {
            Debug.LogError(typeof(Ts).Name + ".ByName: null name " + name + "\n" + StackTraceUtility.ExtractStackTrace());
            return null;
        }

        T item = null;

        Dictionary.TryGetValue(name, out item);

        // An unknown name logs an error with a stack trace and returns null.
        if(item == null) {
            Debug.LogError(typeof(Ts).Name + ".ByName: unknown " + name + "\n" + StackTraceUtility.ExtractStackTrace());
        }

        return item;
    }

    public static void Reload() {
        list = null;
        instance = null;
        dictionary = null;
    }
}

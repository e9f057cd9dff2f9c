// Stand-in for Unity's Resources (asset loading from the Resources folders).
using System;
using System.IO;

namespace UnityEngine
{
    public class Resources
    {
        // A ScriptableObject asset is <output>/Resources/<path>.json, filled by JsonUtility's rules
        // (null when there is no such file); art (Sprite, Texture, ...) is a blank placeholder.
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file))
                {
                    return null;
                }
                asset = ScriptableObject.CreateInstance(typeof(T));
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(typeof(T), true);
                Engine.RegisterAsset(asset);
            }
            asset.name = Path.GetFileName(path);
            return (T)asset;
        }
    }
}

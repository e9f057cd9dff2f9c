// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): scenes come from builders the host registers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        private static readonly Dictionary<string, Action<Scene>> s_Builders = new Dictionary<string, Action<Scene>>();
        private static readonly Dictionary<int, SceneData> s_All = new Dictionary<int, SceneData>();
        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static readonly List<Action> s_Pending = new List<Action>();
        private static SceneData s_Active;
        private static SceneData s_Building;
        private static int s_NextHandle = 1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount { get { return s_Loaded.Count; } }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(s_Loaded[index].handle);
        }

        // The builder makes the scene's objects with new GameObject(...); they become the scene's roots.
        public static void RegisterBuilder(string sceneName, Action<Scene> builder)
        {
            s_Builders[sceneName] = builder;
        }

        // Single mode, at once: the open scenes are unloaded, then this one is built and becomes active.
        public static void LoadScene(string sceneName)
        {
            // Unity completes a LoadScene call in the next frame, but this stub has the scene
            // built, active and reported by sceneLoaded before the call returns.
            Load(sceneName, LoadSceneMode.Single);
        }

        // Done in the next Engine.Frame.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(() =>
            {
                Load(sceneName, mode);
                op.Complete();
            });
            return op;
        }

        // Done in the next Engine.Frame: the scene's objects are destroyed.
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(() =>
            {
                SceneData data = scene.Data;
                if (data != null && data.isLoaded)
                {
                    // Unity refuses to unload the last loaded scene, but this stub unloads it as
                    // well and leaves no active scene until the next load or new object.
                    Unload(data);
                }
                op.Complete();
            });
            return op;
        }

        internal static SceneData FindData(int handle)
        {
            s_All.TryGetValue(handle, out SceneData data);
            return data;
        }

        // The scene being built, else the active one (an empty "Untitled" scene when none is open).
        internal static SceneData SceneForNewObject()
        {
            if (s_Building != null)
            {
                return s_Building;
            }
            if (s_Active == null)
            {
                s_Active = NewScene("Untitled");
                s_Active.isLoaded = true;
            }
            return s_Active;
        }

        internal static void ProcessPending()
        {
            Action[] pending = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (Action action in pending)
            {
                action();
            }
        }

        internal static void ResetState()
        {
            s_Builders.Clear();
            s_All.Clear();
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Active = null;
            s_Building = null;
        }

        private static SceneData NewScene(string name)
        {
            SceneData data = new SceneData { handle = s_NextHandle++, name = name };
            s_All[data.handle] = data;
            s_Loaded.Add(data);
            return data;
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData open in s_Loaded.ToArray())
                {
                    Unload(open);
                }
            }
            SceneData data = NewScene(sceneName);
            if (mode == LoadSceneMode.Single || s_Active == null)
            {
                s_Active = data;
            }
            Scene scene = new Scene(data.handle);
            SceneData previous = s_Building;
            s_Building = data;
            Engine.BeginDefer();
            try
            {
                if (s_Builders.TryGetValue(sceneName, out Action<Scene> builder))
                {
                    builder(scene);
                }
                else
                {
                    // A name with no registered builder still loads here, as a scene holding one
                    // object of that name, whereas Unity logs an error for a scene missing from
                    // the build settings and loads nothing.
                    new GameObject(sceneName);
                }
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
            }
            finally
            {
                s_Building = previous;
                data.isLoaded = true;
                Engine.EndDefer();
            }
            try
            {
                sceneLoaded?.Invoke(scene, mode);
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
            }
        }

        private static void Unload(SceneData data)
        {
            foreach (GameObject root in data.roots.ToArray())
            {
                Engine.DestroyNow(root);
            }
            data.isLoaded = false;
            s_Loaded.Remove(data);
            if (s_Active == data)
            {
                s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
            }
        }
    }
}

// Stand-in for Unity's Scene and LoadSceneMode (UnityEngine.SceneManagement).
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    // What the engine keeps for one loaded (or once loaded) scene.
    internal sealed class SceneData
    {
        internal int handle;
        internal string name;
        internal bool isLoaded;
        internal readonly System.Collections.Generic.List<GameObject> roots = new System.Collections.Generic.List<GameObject>();
    }

    public struct Scene
    {
        private readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        internal SceneData Data { get { return SceneManager.FindData(m_Handle); } }

        public string name { get { return Data?.name; } }

        /// <summary>
        /// This gives the scene's name, whereas Unity's Scene.path is the scene asset's path in the
        /// project.
        /// </summary>
        public string path { get { return Data?.name; } }

        public bool isLoaded { get { SceneData data = Data; return data != null && data.isLoaded; } }

        public GameObject[] GetRootGameObjects()
        {
            SceneData data = Data;
            return data == null ? new GameObject[0] : data.roots.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle == rhs.m_Handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle != rhs.m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }
    }
}

// Stand-in for Unity's player loop (engine internals): object registry, messages, coroutines, frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // Live objects in creation order.
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        internal static readonly List<Object> s_Assets = new List<Object>();
        private static readonly List<Component> s_StartQueue = new List<Component>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        // While > 0 (a scene builder or Instantiate is running) Awake/OnEnable wait in s_Pending.
        private static int s_DeferDepth;
        private static readonly List<GameObject> s_Pending = new List<GameObject>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();

        public static bool QuitRequested { get; internal set; }

        // Exceptions thrown by game messages, coroutines and scene builders (each is also logged).
        public static int ExceptionCount;

        // Raised at the end of Reset so other stand-in parts clear their statics.
        public static event Action Resetting;

        public static void Reset()
        {
            s_DeferDepth = 0;
            s_Pending.Clear();
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (GameObject go in s_Objects.ToArray())
            {
                DestroyNow(go);
            }
            foreach (Object asset in s_Assets.ToArray())
            {
                DestroyNow(asset);
            }
            s_Objects.Clear();
            s_Components.Clear();
            s_Assets.Clear();
            s_StartQueue.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            SceneManager.ResetState();
            Time.ResetState();
            QuitRequested = false;
            ExceptionCount = 0;
            Resetting?.Invoke();
        }

        // One frame: time, pending async work, Start, Update, coroutines, LateUpdate, end-of-frame Destroy.
        public static void Frame(float deltaTime = 1f / 60f)
        {
            // No FixedUpdate or physics step runs in this loop, unlike Unity's player loop, which
            // calls FixedUpdate on enabled behaviours at the fixed timestep.
            Time.Advance(deltaTime);
            SceneManager.ProcessPending();
            RunStarts();
            SendToAll("Update");
            RunCoroutines();
            SendToAll("LateUpdate");
            RunDestroyQueue();
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame(deltaTime);
            }
        }

        public static void SendApplicationPause(bool paused)
        {
            SendToAll("OnApplicationPause", paused);
        }

        public static void SendApplicationFocus(bool focus)
        {
            SendToAll("OnApplicationFocus", focus);
        }

        // Live components of all loaded objects (T may be an interface).
        internal static IEnumerable<T> FindAll<T>(bool includeInactive)
        {
            foreach (Component c in s_Components.ToArray())
            {
                if (c is T t && !c.m_Destroyed && (includeInactive || c.m_GameObject.activeInHierarchy))
                {
                    yield return t;
                }
            }
        }

        internal static void ReportException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            ExceptionCount++;
            Debug.LogError(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void RegisterGameObject(GameObject go)
        {
            s_Objects.Add(go);
            if (s_DeferDepth > 0)
            {
                s_Pending.Add(go);
            }
        }

        internal static void RegisterComponent(Component c)
        {
            s_Components.Add(c);
        }

        internal static void RegisterAsset(Object asset)
        {
            s_Assets.Add(asset);
        }

        internal static void BeginDefer()
        {
            s_DeferDepth++;
        }

        // Runs the waiting Awake/OnEnable once the outermost builder or Instantiate is done.
        internal static void EndDefer()
        {
            s_DeferDepth--;
            if (s_DeferDepth > 0)
            {
                return;
            }
            while (s_Pending.Count > 0)
            {
                GameObject[] pending = s_Pending.ToArray();
                s_Pending.Clear();
                foreach (GameObject go in pending)
                {
                    if (go.activeInHierarchy)
                    {
                        ActivateHierarchy(go);
                    }
                }
            }
        }

        // ---- messages ----

        private static MethodInfo FindMethod(Type type, string message, bool withBool)
        {
            var key = (type, message, withBool);
            if (s_Methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            Type[] parameters = withBool ? new[] { typeof(bool) } : Type.EmptyTypes;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (found != null)
                {
                    break;
                }
            }
            s_Methods[key] = found;
            return found;
        }

        // Calls the message if the component declares it; an exception is logged and counted.
        internal static object Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message, false);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e);
                return null;
            }
        }

        private static void Send(Component c, string message, bool arg)
        {
            MethodInfo m = FindMethod(c.GetType(), message, true);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(c, new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                ReportException(e);
            }
        }

        private static void SendToAll(string message)
        {
            // Components get each message in creation order; in Unity the order across scripts
            // follows the Script Execution Order settings and is otherwise undefined.
            foreach (Component c in s_Components.ToArray())
            {
                if (c.m_EnabledState && c.m_Started && !c.m_Destroyed)
                {
                    Send(c, message);
                }
            }
        }

        private static void SendToAll(string message, bool arg)
        {
            foreach (Component c in s_Components.ToArray())
            {
                if (c.m_EnabledState && !c.m_Destroyed)
                {
                    Send(c, message, arg);
                }
            }
        }

        // ---- activation ----

        // Awake (once), then OnEnable when enabled; the component is queued for Start.
        internal static void ActivateComponent(Component c)
        {
            if (c is Transform || c.m_Destroyed)
            {
                return;
            }
            if (s_DeferDepth > 0)
            {
                s_Pending.Add(c.m_GameObject);
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Send(c, "Awake");
            }
            if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy || !c.IsEnabledFlag || c.m_EnabledState)
            {
                return;
            }
            c.m_EnabledState = true;
            Send(c, "OnEnable");
            if (!c.m_Started && !c.m_StartQueued)
            {
                c.m_StartQueued = true;
                s_StartQueue.Add(c);
            }
        }

        internal static void DeactivateComponent(Component c)
        {
            if (!c.m_EnabledState)
            {
                return;
            }
            c.m_EnabledState = false;
            Send(c, "OnDisable");
        }

        // go just became active in the hierarchy: its components, then its active children.
        internal static void ActivateHierarchy(GameObject go)
        {
            if (s_DeferDepth > 0)
            {
                s_Pending.Add(go);
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                ActivateComponent(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (go.activeInHierarchy && child.m_GameObject.activeInHierarchy)
                {
                    ActivateHierarchy(child.m_GameObject);
                }
            }
        }

        // go just stopped being active in the hierarchy: OnDisable and coroutines stop, children too.
        internal static void DeactivateHierarchy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                DeactivateComponent(c);
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    DeactivateHierarchy(child.m_GameObject);
                }
            }
        }

        private static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                Component[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (Component c in batch)
                {
                    c.m_StartQueued = false;
                    if (c.m_Destroyed || c.m_Started || !c.m_EnabledState)
                    {
                        continue;
                    }
                    c.m_Started = true;
                    object result = Send(c, "Start");
                    if (result is IEnumerator routine && c is MonoBehaviour mb)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            co.Advance();
            if (co.m_Done)
            {
                s_Coroutines.Remove(co);
            }
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Owner == owner && co.m_Routine == routine)
                {
                    co.m_Done = true;
                    s_Coroutines.Remove(co);
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (ReferenceEquals(co.m_Owner, owner))
                {
                    co.m_Done = true;
                    s_Coroutines.Remove(co);
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || !co.Ready)
                {
                    continue;
                }
                co.Advance();
                if (co.m_Done)
                {
                    s_Coroutines.Remove(co);
                }
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj)
        {
            if (!s_DestroyQueue.Contains(obj))
            {
                s_DestroyQueue.Add(obj);
            }
        }

        private static void RunDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    if (!obj.m_Destroyed)
                    {
                        DestroyNow(obj);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    DeactivateHierarchy(go);
                }
                SendDestroy(go);
                Transform t = go.m_Transform;
                if (t.m_Parent != null)
                {
                    t.m_Parent.m_Children.Remove(t);
                }
                else
                {
                    go.m_Scene?.roots.Remove(go);
                }
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DeactivateComponent(c);
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                }
                if (c.m_Awoken)
                {
                    Send(c, "OnDestroy");
                }
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                s_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
                s_Assets.Remove(obj);
            }
        }

        // OnDestroy for every component that was awoken, this object first, then its children.
        private static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                }
                if (c.m_Awoken && !c.m_Destroyed)
                {
                    Send(c, "OnDestroy");
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                SendDestroy(child.m_GameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            s_Objects.Remove(go);
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                s_Components.Remove(c);
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                MarkDestroyed(child.m_GameObject);
            }
        }
    }
}

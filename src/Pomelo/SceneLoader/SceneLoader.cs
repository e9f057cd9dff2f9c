/*
 * Loads scenes additively and gives each caller the first root GameObject of the resulting scene,
 * grouping loaded scenes by Context so a whole context can be unloaded together. LoadScene queues
 * a Request and starts an async load. The sceneLoaded handler matches the new scene to the first
 * pending request by name or path and resolves it: the scene is recorded under the request's
 * context, the request leaves the pending list, and its callbacks run. Scenes open when the
 * component is enabled, or loaded with no matching request, become unclaimed, and LoadScene takes
 * one of those instead of loading a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pomelo.SceneLoader
{
    public class SceneLoader : SingletonMonoBehaviour<SceneLoader>
    {
        public enum Context
        {
            Game,
        }

        /// <summary>
        /// Pending requests in issue order; SceneLoaded resolves the first one whose name matches,
        /// so two requests for the same scene are served in the order they were made.
        /// </summary>
        private List<Request> requests = new List<Request>();
        /// <summary>
        /// Scenes resolved for each context; resolveRequest adds entries and the unload methods
        /// remove them.
        /// </summary>
        private Dictionary<Context, List<Scene>> scenesByContext = new Dictionary<Context, List<Scene>>();
        /// <summary>
        /// Scenes that are loaded but belong to no request; LoadScene claims one by name instead of
        /// loading the scene again.
        /// </summary>
        private List<Scene> unclaimedScenes = new List<Scene>();

        /// <summary>
        /// Returns a Request that is either already done, when an unclaimed scene is reused, or
        /// pending until SceneLoaded fires; the callback receives the scene's first root object.
        /// </summary>
        public Request LoadScene(Context context, string name, Action<GameObject> callback = null)
        {
            Request request = new Request(context, name, callback);

            //This scene was loaded in the editor. Just resolve the request without loading again
            for(int i=0;i<unclaimedScenes.Count;i++) 
            {
                var scene = unclaimedScenes[i];
                if(scene.name == name)
                {
                    // Removing inside the loop is harmless because the method returns right after.
                    unclaimedScenes.Remove(scene);
                    resolveRequest(request, scene);
                    return request;
                }
            }

            //Load normally
            requests.Add(request);
            // The result arrives through the sceneLoaded event, not through the returned
            // operation.
            SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);

            return request;
        }

        /// <summary>
        /// Checks, in order, for a loaded scene in this context, then for a pending request with
        /// the same context and name, and only then starts a new load. A scene with this name held
        /// under another context does not count.
        /// </summary>
        public Request LoadSceneUnique(Context context, string name, Action<GameObject> callback = null)
        {
            if(scenesByContext.ContainsKey(context)) {
                var sceneList = scenesByContext[context];
                for(int i=0;i<sceneList.Count;i++)
                {
                    var scene = scenesByContext[context][i];
                    // Listed scenes that are no longer loaded are skipped, so a stale entry leads
                    // to a fresh load.
                    if(scene.name == name && scene.isLoaded) {
                        //Scene already exists, just include this request as completed
                        Request request = new Request(context, name, callback);
                        resolveRequest(request, scene);
                        return request;
                    }
                }
            }

            //Get any pending request that are for the same scene
            for(int i=0;i<requests.Count;i++)
            {
                var request = requests[i];

                if(request.Context == context && request.SceneName == name)
                {
                    // The pending request is shared: the new callback joins it and runs when that
                    // request resolves.
                    if(callback != null) request.Callbacks.Add(callback);
                    return request;
                }
            }

            return LoadScene(context, name, callback); 
        }

        /// <summary>
        /// Subscribes first, then sweeps every open scene into the unclaimed list. Scenes already
        /// tracked under a context or already unclaimed are skipped, so a disable and enable cycle
        /// adds no duplicates.
        /// </summary>
        private void OnEnable()
        {
            SceneManager.sceneLoaded += SceneLoaded;

            for(int i=0;i<SceneManager.sceneCount;i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                bool isManagedScene = false;

                foreach(var list in scenesByContext.Values)
                {
                    foreach(var managedScene in list)
                    {
                        if(managedScene == scene)
                        {
                            isManagedScene = true;
                            break;
                        }
                    }
                }
                if(isManagedScene) continue;
                if(unclaimedScenes.Contains(scene))
                {
                    continue;
                }
                unclaimedScenes.Add(scene);
            }
        }

        private void OnDisable() {
            SceneManager.sceneLoaded -= SceneLoaded;
        }

        /// <summary>
        /// Matches on name or path, since LoadSceneAsync accepts either form. request is reset
        /// after each mismatch, so it ends up null when nothing matches.
        /// </summary>
        private void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            Request request = null;
            for(int i=0;i<requests.Count;i++)
            {
                request = requests[i];

                if(request.SceneName == scene.name || request.SceneName == scene.path) break;
                request = null;
            }
            if(request != null)
            {
                resolveRequest(request, scene);
            }
            else if(!unclaimedScenes.Contains(scene))
            {
                // Scenes loaded with no pending request are kept for a later LoadScene to claim.
                unclaimedScenes.Add(scene);
            }
        }

        /// <summary>
        /// The scene is recorded and the request removed before callbacks run, so a callback that
        /// asks LoadSceneUnique for the same scene finds it already loaded.
        /// </summary>
        private void resolveRequest(Request request, Scene scene)
        {
            if(!scenesByContext.ContainsKey(request.Context))
            {
                //New context, start new list
                scenesByContext[request.Context] = new List<Scene>();
            }
            scenesByContext[request.Context].Add(scene);
            requests.Remove(request);

            request.Resolve(scene);
        }

        /// <summary>
        /// Run as a coroutine. It polls each frame until no request of this context is pending, so
        /// scenes still loading are not missed. It then unloads the listed scenes newest first,
        /// waiting for each, and finally empties the list.
        /// </summary>
        public IEnumerator UnloadContextAsync(Context context)
        {
            //Wait until no request of this context is pending
            while(requests.Find(r => r.Context == context) != null)
            {
                yield return null;
            }

            if(!scenesByContext.ContainsKey(context)) yield break;

            for(int i=scenesByContext[context].Count-1;0<=i;i--)
            {
                var scene = scenesByContext[context][i];
                if(scene.isLoaded)
                {
                    yield return SceneManager.UnloadSceneAsync(scene);
                }
            }
            // Clearing also drops entries that were already unloaded by other means.
            scenesByContext[context].Clear();
        }

        public IEnumerator UnloadSceneAsync(Context context, Scene scene)
        {
            // Does nothing if the scene is not loaded or the context was never used; otherwise the
            // scene is unloaded even when it is not listed under this context.
            if(!scene.isLoaded || !scenesByContext.ContainsKey(context)) yield break;

            scenesByContext[context].Remove(scene);

            yield return SceneManager.UnloadSceneAsync(scene);
        }


        /// <summary>
        /// Handle shared between the loader and its callers; Resolve sets Result once the scene is
        /// in.
        /// </summary>
        public class Request
        {
            public Context Context;
            public string SceneName;
            public GameObject Result;
            public List<Action<GameObject>> Callbacks = new List<Action<GameObject>>();
            public bool isDone { get { return Result != null; } }
            /// <summary>
            /// Reads through Result, so it is valid only after the request is done.
            /// </summary>
            public Scene Scene { get { return Result.gameObject.scene; } }

            public Request(Context context, string name, Action<GameObject> callback=null)
            {
                Context = context;
                SceneName = name;
                if(callback != null) Callbacks.Add(callback);
            }

            /// <summary>
            /// Takes the first root as the result and warns when there are several. Every callback
            /// is then called in order with that same root.
            /// </summary>
            public void Resolve(Scene scene)
            {
                GameObject[] roots = scene.GetRootGameObjects();

                if(roots.Length > 1)
                {
                    Debug.LogWarning($"[{scene.name}] Scene has multiple root game objects");
                }
                if(roots.Length == 0)
                {
                    Debug.LogWarning($"[{scene.name}] Scene has no root game objects");
                }
                Result = roots[0];

                for(int i=0;i<Callbacks.Count;i++)
                {
                    var callback = Callbacks[i];
                    if(callback != null)
                    {
                        callback(Result);
                    }
                }
            }

            public IEnumerator WaitUntilDone()
            {
                while(!isDone) yield return null;
            }
        }

        /// <summary>
        /// Starts every load under one context as soon as AddScene is called; WaitUntilDone then
        /// waits on each request in turn and finishes once all are done.
        /// </summary>
        public class RequestBatch
        {
            public Context Context;
            private List<Request> requests = new List<Request>();

            public RequestBatch(Context context)
            {
                Context = context;
            }

            public Request AddScene(string name, Action<GameObject> callback = null)
            {
                // Uses LoadScene rather than LoadSceneUnique, so each call may load another copy
                // of the same scene.
                Request request = SceneLoader.Instance.LoadScene(Context, name, callback);
                requests.Add(request);
                return request;
            }

            public IEnumerator WaitUntilDone()
            {
                for(int i=0;i<requests.Count;i++)
                {
                    yield return requests[i].WaitUntilDone();
                }
            }
        }
    }
}

/*
 * Placed in a loaded scene, it asks the SceneLoader to unload the scene it was in at Awake, under
 * Context, when this object is destroyed, provided a loader instance exists.
 */
using Pomelo.SceneLoader;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pomelo.SceneLoader
{
    public class Unloader : MonoBehaviour
    {
        public SceneLoader.Context Context;
        private Scene originalScene;

        private void Awake()
        {
            originalScene = gameObject.scene;
        }

        private void OnDestroy()
        {
            if(SingletonMonoBehaviour<SceneLoader>.HasInstance())
            {
                SceneLoader.Instance.StartCoroutine(SceneLoader.Instance.UnloadSceneAsync(Context, originalScene));
            }
        }
    }
}

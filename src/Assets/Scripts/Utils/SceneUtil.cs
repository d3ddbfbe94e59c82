/*
 * Loads and unloads scenes by build index, checked against the scenes loaded now. Loading starts
 * only the missing scenes and reports through one promise; unloading yields each unload so that a
 * coroutine waits for it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Utils
{
    public static class SceneUtil
    {
        /// <summary>
        /// Loads each scene that is not loaded yet, additively; resolves once all of them are.
        /// </summary>
        public static IPromise EnsureScenesLoadAdditive(params int[] sceneIndices)
        {
            var promise = new Promise();
            // Except also removes repeats, so (2, 2) loads scene 2 only once.
            List<int> missing = sceneIndices.Except(LoadedScenes()).ToList();
            int remaining = missing.Count;
            // With nothing to load, the promise is resolved before it is returned.
            if (remaining == 0)
                promise.Resolve();

            foreach (int sceneIndex in missing)
            {
                SceneManager.LoadSceneAsync(sceneIndex, LoadSceneMode.Additive).completed += operation =>
                {
                    // Each finished load counts down, and the last one resolves the promise.
                    if (--remaining == 0)
                        promise.Resolve();
                };
            }

            return promise;
        }

        public static IEnumerator UnloadAllScenes(params int[] except)
        {
            foreach (int sceneIndex in LoadedScenes().Except(except))
                yield return SceneManager.UnloadSceneAsync(sceneIndex);
        }

        private static List<int> LoadedScenes()
        {
            return Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).buildIndex).ToList();
        }
    }
}

using System.Collections;
using UnityEngine;

namespace SelbeRio.Common
{
    /// <summary>
    /// Runs a coroutine for code that is not a MonoBehaviour, on an object of its own that is kept
    /// across scenes and removed when the coroutine ends.
    /// </summary>
    public static class StandaloneCoroutineHelper
    {
        public enum DestroyMode
        {
            IMMEDIATE,
            DELAYED
        }

        public static void StartCoroutine(IEnumerator routine, string name, DestroyMode mode = DestroyMode.IMMEDIATE)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<StandaloneCoroutineRunner>().Run(routine, mode);
        }
    }

    public class StandaloneCoroutineRunner : MonoBehaviour
    {
        /// <summary>
        /// DELAYED keeps the object this many seconds after the coroutine ends.
        /// </summary>
        private const float DESTROY_DELAY = 1f;

        public void Run(IEnumerator routine, StandaloneCoroutineHelper.DestroyMode mode)
        {
            DontDestroyOnLoad(gameObject);
            StartCoroutine(RunAndDestroy(routine, mode));
        }

        private IEnumerator RunAndDestroy(IEnumerator routine, StandaloneCoroutineHelper.DestroyMode mode)
        {
            yield return routine;

            if (mode == StandaloneCoroutineHelper.DestroyMode.DELAYED)
            {
                yield return new WaitForSeconds(DESTROY_DELAY);
            }
            Destroy(gameObject);
        }
    }
}

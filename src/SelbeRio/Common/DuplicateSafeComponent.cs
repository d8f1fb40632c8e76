using UnityEngine;

namespace SelbeRio.Common
{
    /// <summary>
    /// A component of which only the first instance lives: it is kept across scenes and calls
    /// SafeStart once; any later instance destroys its own object.
    /// </summary>
    public abstract class DuplicateSafeComponent<T> : MonoBehaviour where T : DuplicateSafeComponent<T>
    {
        private static DuplicateSafeComponent<T> instance;

        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                SafeStart();
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        protected virtual void SafeStart()
        {
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}

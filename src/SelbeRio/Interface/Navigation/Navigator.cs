using UnityEngine.SceneManagement;

namespace SelbeRio.Interface.Navigation
{
    /// <summary>
    /// Moves between scenes and tells which scene is loaded or being loaded.
    /// </summary>
    public class Navigator
    {
        private static Navigator instance;

        /// <summary>
        /// The scene loaded, or being loaded since the last LoadLevel.
        /// </summary>
        public string currentScene { get; private set; }

        /// <summary>
        /// True from LoadLevel until the engine reports a loaded scene.
        /// </summary>
        public bool isLoading { get; private set; }

        public static Navigator getInstance()
        {
            if (instance == null)
            {
                instance = new Navigator();
            }
            return instance;
        }

        private Navigator()
        {
            currentScene = SceneManager.GetActiveScene().name;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        public void LoadLevel(string sceneName)
        {
            currentScene = sceneName;
            isLoading = true;
            SceneManager.LoadScene(sceneName);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            currentScene = scene.name;
            isLoading = false;
        }
    }
}

using UnityEngine;

namespace SelbeRio.Common
{
    /// <summary>
    /// The scene's camera as the games reach it: the EDUCam in the scene, or one added to the main
    /// camera.
    /// </summary>
    public class EDUCam : MonoBehaviour
    {
        private static EDUCam instance;

        public static EDUCam Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<EDUCam>();
                }
                if (instance == null)
                {
                    instance = Camera.main.gameObject.AddComponent<EDUCam>();
                }
                return instance;
            }
        }

        public Camera attachedCamera => GetComponent<Camera>();
    }
}

using UnityEngine;

namespace SelbeRio.Visual
{
    /// <summary>
    /// Greys its object's sprite by giving it a grey material; whoever removes this puts the
    /// material it wants back.
    /// </summary>
    public class EDUGrayscale : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<SpriteRenderer>().material = new Material { name = "Grayscale", color = Color.gray };
        }
    }
}

using SelbeRio.Interface.Navigation;
using UnityEngine;

namespace SelbeRio.GameUtil
{
    /// <summary>
    /// The base of every mini-game script.
    /// </summary>
    public abstract class CustomMainGameScript : MonoBehaviour
    {
        /// <summary>
        /// Ends the mini-game: loads the Outro scene.
        /// </summary>
        protected void Die()
        {
            Navigator.getInstance().LoadLevel("Outro");
        }
    }
}

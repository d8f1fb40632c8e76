using System;
using UnityEngine;

namespace SelbeRio.Events
{
    /// <summary>
    /// Raises TriggerEntered when another collider enters its object's trigger.
    /// </summary>
    public class ColliderEventSystem : MonoBehaviour
    {
        public event Action<ColliderEventSystem, Collider2D> TriggerEntered;

        private void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEntered?.Invoke(this, other);
        }
    }
}

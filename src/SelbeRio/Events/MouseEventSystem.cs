using System;
using UnityEngine;

namespace SelbeRio.Events
{
    /// <summary>
    /// Raises MouseEvent for mouse actions on its object (or on a child's collider), as sent by the
    /// MouseEventProccessor.
    /// </summary>
    public class MouseEventSystem : MonoBehaviour
    {
        public event Action<GameObject, MouseEventType> MouseEvent;

        /// <summary>
        /// Also send DOUBLE_CLICK for a second click soon after the first.
        /// </summary>
        public bool hasDoubleClick;

        // Clicks are read by the processor, so make sure there is one.
        private void Awake()
        {
            _ = MouseEventProccessor.Instance;
        }

        internal void Send(MouseEventType type)
        {
            MouseEvent?.Invoke(gameObject, type);
        }
    }
}

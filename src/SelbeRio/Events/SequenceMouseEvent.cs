using System;
using SelbeRio.Visual;
using UnityEngine;

namespace SelbeRio.Events
{
    /// <summary>
    /// Raises MouseEvent with its object's ObjectSequence for mouse actions on the sequence or on
    /// any of its shown children.
    /// </summary>
    public class SequenceMouseEvent : MonoBehaviour
    {
        public event Action<ObjectSequence, MouseEventType> MouseEvent;

        // Clicks are read by the processor, so make sure there is one.
        private void Awake()
        {
            _ = MouseEventProccessor.Instance;
        }

        internal void Send(MouseEventType type)
        {
            MouseEvent?.Invoke(GetComponent<ObjectSequence>(), type);
        }
    }
}

using UnityEngine;

namespace SelbeRio.Events
{
    /// <summary>
    /// Reads the mouse each frame and sends MOUSE_DOWN, CLICK and DOUBLE_CLICK to the
    /// MouseEventSystem and SequenceMouseEvent of the topmost clickable object under it.
    /// </summary>
    public class MouseEventProccessor : MonoBehaviour
    {
        /// <summary>
        /// Seconds of game time within which a second click on the same object is a double click.
        /// </summary>
        private const float DOUBLE_CLICK_TIME = 0.4f;

        private static MouseEventProccessor instance;

        public bool captureEvents = true;

        private GameObject _pressed;
        private GameObject _lastClicked;
        private float _lastClickTime;

        /// <summary>
        /// The one processor, kept across scenes; made again if the host has destroyed it.
        /// </summary>
        public static MouseEventProccessor Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<MouseEventProccessor>();
                }
                if (instance == null)
                {
                    GameObject go = new GameObject("MouseEventProccessor");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MouseEventProccessor>();
                }
                return instance;
            }
        }

        private void Update()
        {
            bool down = Input.GetMouseButtonDown(0);
            bool up = Input.GetMouseButtonUp(0);
            if (!captureEvents || !down && !up || Camera.main == null)
            {
                return;
            }

            GameObject target = FindTarget(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            if (down)
            {
                _pressed = target;
                Send(target, MouseEventType.MOUSE_DOWN);
                return;
            }

            GameObject pressed = _pressed;
            _pressed = null;
            if (target == null || target != pressed)
            {
                return;
            }
            Send(target, MouseEventType.CLICK);

            if (target == _lastClicked && Time.time - _lastClickTime <= DOUBLE_CLICK_TIME)
            {
                _lastClicked = null;
                foreach (MouseEventSystem receiver in Receivers<MouseEventSystem>(target))
                {
                    if (receiver != null && receiver.hasDoubleClick)
                    {
                        receiver.Send(MouseEventType.DOUBLE_CLICK);
                    }
                }
            }
            else
            {
                _lastClicked = target;
                _lastClickTime = Time.time;
            }
        }

        /// <summary>
        /// Of the colliders under the point whose object (or a parent) takes mouse events, the one
        /// with the highest sprite sorting order; on a tie the last created.
        /// </summary>
        private static GameObject FindTarget(Vector2 point)
        {
            GameObject best = null;
            int bestOrder = int.MinValue;
            // Latest created first, so only a higher order replaces the pick.
            foreach (Collider2D collider in Physics2D.OverlapPointAll(point))
            {
                GameObject go = collider.gameObject;
                if (Receivers<MouseEventSystem>(go).Length == 0 && Receivers<SequenceMouseEvent>(go).Length == 0)
                {
                    continue;
                }
                SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
                int order = sprite != null ? sprite.sortingOrder : int.MinValue;
                if (best == null || order > bestOrder)
                {
                    best = go;
                    bestOrder = order;
                }
            }
            return best;
        }

        private static void Send(GameObject target, MouseEventType type)
        {
            if (target == null)
            {
                return;
            }
            foreach (MouseEventSystem receiver in Receivers<MouseEventSystem>(target))
            {
                if (receiver != null)
                {
                    receiver.Send(type);
                }
            }
            foreach (SequenceMouseEvent receiver in Receivers<SequenceMouseEvent>(target))
            {
                if (receiver != null)
                {
                    receiver.Send(type);
                }
            }
        }

        /// <summary>
        /// The T components of the nearest object, from this one up through its parents, that has
        /// any.
        /// </summary>
        private static T[] Receivers<T>(GameObject go) where T : Component
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                T[] found = t.gameObject.GetComponents<T>();
                if (found.Length > 0)
                {
                    return found;
                }
            }
            return new T[0];
        }
    }
}

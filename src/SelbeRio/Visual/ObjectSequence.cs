using UnityEngine;

namespace SelbeRio.Visual
{
    /// <summary>
    /// Its child objects in order, of which exactly one is shown.
    /// </summary>
    public class ObjectSequence : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _children;

        [SerializeField]
        private uint _currentChildIndex;

        /// <summary>
        /// The direct children in order, read from the hierarchy when not set (prefabs get no
        /// Awake, so this is filled on first use).
        /// </summary>
        public GameObject[] children
        {
            get
            {
                if (_children == null || _children.Length == 0)
                {
                    _children = new GameObject[transform.childCount];
                    for (int i = 0; i < _children.Length; i++)
                    {
                        _children[i] = transform.GetChild(i).gameObject;
                    }
                }
                return _children;
            }
        }

        public uint CurrentChildIndex => _currentChildIndex;

        public GameObject CurrentChild => _currentChildIndex < children.Length ? children[_currentChildIndex] : null;

        private void Awake()
        {
            if (children.Length > 0)
            {
                setCurrentChildIndex(_currentChildIndex);
            }
        }

        public void setCurrentChildIndex(int index)
        {
            setCurrentChildIndex((uint)index);
        }

        /// <summary>
        /// Shows the child at the index and hides the others.
        /// </summary>
        public void setCurrentChildIndex(uint index)
        {
            _currentChildIndex = index;
            for (int i = 0; i < children.Length; i++)
            {
                children[i].SetActive(i == index);
            }
        }

        public void setRandomCurrentChildIndex()
        {
            setCurrentChildIndex(Random.Range(0, children.Length));
        }
    }
}

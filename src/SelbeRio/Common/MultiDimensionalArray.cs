using System;

namespace SelbeRio.Common
{
    /// <summary>
    /// An array kept inside a class, so the inspector can show arrays of arrays (one subclass per
    /// element type).
    /// </summary>
    [Serializable]
    public class MultiDimensionalArray<T>
    {
        public T[] elements;

        public MultiDimensionalArray(int size)
        {
            elements = new T[size];
        }

        public int Length => elements.Length;

        public T this[int index] => elements[index];

        public T this[uint index] => elements[index];
    }
}

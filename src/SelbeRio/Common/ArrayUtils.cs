namespace SelbeRio.Common
{
    public static class ArrayUtils
    {
        /// <summary>
        /// Shuffles the array in place (UnityEngine.Random, so a seed repeats the order).
        /// </summary>
        public static void randomize<T>(ref T[] array)
        {
            for (int i = array.Length - 1; i > 0; i--)
            {
                int k = UnityEngine.Random.Range(0, i + 1);
                T swap = array[i];
                array[i] = array[k];
                array[k] = swap;
            }
        }

        public static string ArrayToString<T>(T[] array)
        {
            return "[" + string.Join(", ", array) + "]";
        }
    }
}

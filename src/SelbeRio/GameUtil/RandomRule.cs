using System.Collections.Generic;

namespace SelbeRio.GameUtil
{
    /// <summary>
    /// The default rule of a Randomizer: a pool of the numbers min..max, each drawn once until the
    /// pool is empty. With refill an empty pool fills itself again on the next draw; without it a
    /// draw from the empty pool gives any number of the range and the pool stays empty.
    /// </summary>
    public class RandomRule
    {
        protected int min;
        protected int max;
        protected int lastBlock;
        private bool _refill;
        private readonly List<int> _pool = new List<int>();

        internal void Init(int min, int max, bool refill)
        {
            this.min = min;
            this.max = max;
            lastBlock = min - 1;
            _refill = refill;
            Reset();
        }

        internal virtual int Next()
        {
            if (_pool.Count == 0)
            {
                if (!_refill)
                {
                    return lastBlock = UnityEngine.Random.Range(min, max + 1);
                }
                Reset();
            }
            int i = UnityEngine.Random.Range(0, _pool.Count);
            lastBlock = _pool[i];
            _pool.RemoveAt(i);
            return lastBlock;
        }

        /// <summary>
        /// The number drawn last.
        /// </summary>
        public int getLastBlock()
        {
            return lastBlock;
        }

        public virtual bool hasNumbersLeft()
        {
            return _pool.Count > 0;
        }

        /// <summary>
        /// Takes the number out of the pool, so it is not drawn until Reset.
        /// </summary>
        public void addBlock(int value)
        {
            _pool.Remove(value);
        }

        public string getNumbersLeft()
        {
            return string.Join(", ", _pool);
        }

        /// <summary>
        /// Puts every number of the range back into the pool.
        /// </summary>
        public void Reset()
        {
            _pool.Clear();
            for (int i = min; i <= max; i++)
            {
                _pool.Add(i);
            }
        }
    }
}

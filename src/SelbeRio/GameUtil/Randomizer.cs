using System.Collections;

namespace SelbeRio.GameUtil
{
    /// <summary>
    /// Draws whole numbers in [min, max] (for a collection: its indices) through its randomRule,
    /// with UnityEngine.Random so a seed repeats a run.
    /// </summary>
    public class Randomizer
    {
        /// <summary>
        /// Indices of the collection; lastTaskRandom makes an empty pool refill itself.
        /// </summary>
        public Randomizer(ICollection items, bool lastTaskRandom = false) : this(0, items.Count - 1, lastTaskRandom)
        {
        }

        /// <summary>
        /// Numbers min..max, both included; lastTaskRandom makes an empty pool refill itself.
        /// </summary>
        public Randomizer(int min, int max, bool lastTaskRandom = false) : this(new RandomRule(), min, max, lastTaskRandom)
        {
        }

        private Randomizer(RandomRule rule, int min, int max, bool refill)
        {
            rule.Init(min, max, refill);
            randomRule = rule;
        }

        public RandomRule randomRule { get; }

        /// <summary>
        /// A randomizer over the collection's indices with the given rule. Every caller asks for
        /// random order (linear: false), which is the only order there is.
        /// </summary>
        public static Randomizer CreateRandomizer<TRule>(ICollection items, bool linear = false) where TRule : RandomRule, new()
        {
            return new Randomizer(new TRule(), 0, items.Count - 1, false);
        }

        /// <summary>
        /// The next number of the rule. The flag is taken for the callers' sake (they pass false
        /// or nothing); every draw is taken out of the pool.
        /// </summary>
        public int getRandom(bool flag = false)
        {
            return randomRule.Next();
        }
    }
}

namespace SelbeRio.GameUtil
{
    /// <summary>
    /// Rules other than the default one, for Randomizer.CreateRandomizer.
    /// </summary>
    public static class RandomizerRules
    {
        /// <summary>
        /// Never runs out and never gives the previous number twice in a row (unless the range has
        /// only one number).
        /// </summary>
        public class SemiRandom : RandomRule
        {
            internal override int Next()
            {
                if (lastBlock < min || min == max)
                {
                    return lastBlock = UnityEngine.Random.Range(min, max + 1);
                }
                int value = UnityEngine.Random.Range(min, max);
                return lastBlock = value >= lastBlock ? value + 1 : value;
            }

            public override bool hasNumbersLeft()
            {
                return true;
            }
        }
    }
}

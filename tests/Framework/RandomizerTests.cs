/*
 * Checks three ways Randomizer draws: a 1-to-6 pool that Reset refills and addBlock narrows, a
 * three-item collection whose indices come in repeating rounds when refilling is on, and a
 * SemiRandom rule over three weights that never runs out and never gives the same index twice in a
 * row.
 */
using System.Collections.Generic;
using System.Linq;
using SelbeRio.GameUtil;
using Xunit;

namespace Tests.Framework
{
    public class RandomizerTests : SceneTest
    {
        [Fact]
        public void ResetRefillsThenEachNumberButTheBlockedOneIsDrawnOnceUntilThePoolIsEmpty()
        {
            Randomizer random = new Randomizer(1, 6);
            random.getRandom();
            random.getRandom();
            // The two earlier draws come before Reset, so the test shows that Reset puts them
            // back.
            random.randomRule.Reset();
            random.randomRule.addBlock(3);
            List<int> drawn = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                Assert.True(random.randomRule.hasNumbersLeft());
                drawn.Add(random.getRandom());
                // Each draw is expected to become the last block that getLastBlock reports.
                Assert.Equal(drawn[i], random.randomRule.getLastBlock());
            }
            Assert.Equal(new[] { 1, 2, 4, 5, 6 }, drawn.OrderBy(n => n));
            Assert.False(random.randomRule.hasNumbersLeft());
        }

        [Fact]
        public void RefillingRandomizerStartsANewRoundOfTheCollectionsIndicesWhenEmpty()
        {
            Randomizer random = new Randomizer(new[] { "a", "b", "c" }, true);
            for (int round = 0; round < 3; round++)
            {
                int[] drawn = { random.getRandom(), random.getRandom(), random.getRandom() };
                Assert.Equal(new[] { 0, 1, 2 }, drawn.OrderBy(n => n));
            }
        }

        [Fact]
        public void SemiRandomNeverRunsOutAndNeverRepeatsTheLastNumber()
        {
            Randomizer random = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(new[] { 1f, 2f, 3f }, linear: false);
            int last = -1;
            HashSet<int> seen = new HashSet<int>();
            for (int i = 0; i < 200; i++)
            {
                Assert.True(random.randomRule.hasNumbersLeft());
                int next = random.getRandom(false);
                Assert.InRange(next, 0, 2);
                Assert.NotEqual(last, next);
                seen.Add(next);
                last = next;
            }
            // Two hundred draws must still reach all three indices, so avoiding repeats does not
            // lock onto two of them.
            Assert.Equal(3, seen.Count);
        }
    }
}

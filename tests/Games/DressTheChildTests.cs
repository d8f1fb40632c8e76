/*
 * Plays cap1game6 by moving through items with the arrow buttons and confirming with OK. In set 0,
 * ArrowLeft must show item 2. Two OK clicks then put item 2 on the child, hide the chooser, set
 * number 0's alpha to 0.25 and move setIndex to 1. Each later set takes ArrowRight and OK and must
 * put item 1 on the child.
 */
using Xunit;

namespace Tests.Games
{
    public class DressTheChildTests : SceneTest
    {
        [Fact]
        public void PuttingAnItemOfEachSetOnTheChildWins()
        {
            GameSettings.Game = "cap1game6";
            Load("cap1game6");
            DressTheChild game = Get<DressTheChild>();
            RunUntil(() => Field<bool>(game, "canClick"));

            Do("click ArrowLeft");
            Assert.Equal(2u, game.items[0].CurrentChildIndex);
            Assert.True(game.items[0].CurrentChild.activeInHierarchy);
            Do("click OK", "click OK");
            Assert.Equal(2u, game.itemsOnChild[0].CurrentChildIndex);
            Assert.True(game.itemsOnChild[0].gameObject.activeSelf);
            Assert.False(game.items[0].gameObject.activeSelf);
            Assert.Equal(0.25f, game.numbers[0].color.a);
            Assert.Equal(1, Field<int>(game, "setIndex"));

            for (int set = 1; set < game.sets.Length; set++)
            {
                RunUntil(() => Field<bool>(game, "canClick"));
                Do("click ArrowRight");
                Assert.True(game.items[set].CurrentChild.activeInHierarchy);
                Do("click OK");
                // After one ArrowRight, item 1 is the one worn in each later set.
                Assert.Equal(1u, game.itemsOnChild[set].CurrentChildIndex);
            }
            RunUntil(() => Scene == "Outro");
        }
    }
}

/*
 * Plays cap1game9. The first up toy's shown child has the same name as
 * downToys[correctDownToyIndex]. The Down buttons are numbered from 1. In round one a wrong pick
 * plays the bad sound, keeps input open and leaves the last up toy hidden. Each right pick locks
 * input, and five rounds reach the Outro.
 */
using System.Linq;
using SelbeRio.Sound;
using Xunit;

namespace Tests.Games
{
    public class FindTheMissingOneTests : SceneTest
    {
        [Fact]
        public void CompletingTheRowFiveTimesWins()
        {
            GameSettings.Game = "cap1game9";
            Load("cap1game9");
            FindTheMissingOne game = Get<FindTheMissingOne>();
            for (int round = 1; round <= game.toAsk; round++)
            {
                RunUntil(() => Field<bool>(game, "canClick"));
                int right = Field<int>(game, "correctDownToyIndex");
                Assert.Equal(game.upToys[0].CurrentChild.name, game.downToys[right].CurrentChild.name);
                // Every other toy below shows the other colour.
                bool coloured = game.upToys[0].CurrentChild.name.EndsWith("Coloured");
                Assert.All(game.downToys.Where((toy, i) => i != right), toy => Assert.NotEqual(coloured, toy.CurrentChild.name.EndsWith("Coloured")));
                if (round == 1)
                {
                    // Wraps around: with 3 toys and the right one at 2, wrong is 0 and is clicked
                    // as Down1.
                    int wrong = (right + 1) % game.downToys.Length;
                    Do("click Down" + (wrong + 1));
                    Assert.True(SoundManager.getInstance().IsPlaying(Field<SoundClip>(game, "_badFXSoundclip")));
                    Assert.True(Field<bool>(game, "canClick"));
                    // The last up toy is the gap in the row, which stays empty after a wrong pick.
                    Assert.False(game.upToys[game.upToys.Length - 1].gameObject.activeSelf);
                }
                Do("click Down" + (right + 1));
                Assert.False(Field<bool>(game, "canClick"));
            }
            RunUntil(() => Scene == "Outro");
            Assert.Equal(5, Field<int>(game, "asked"));
        }
    }
}

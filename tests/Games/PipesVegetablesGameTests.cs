/*
 * Plays cap1game13 for five rounds. Each round starts once asked equals the round number and
 * _missingPipeFound is false. The right piece among _spawnedPipes shows child index
 * MissingPipeIndex. Pieces are clicked by the path of their shown child. In round one a wrong
 * piece is clicked first. Every right click sets _missingPipeFound, and the run ends at the Outro.
 */
using System.Collections.Generic;
using System.Linq;
using SelbeRio.Sound;
using SelbeRio.Visual;
using Xunit;

namespace Tests.Games
{
    public class PipesVegetablesGameTests : SceneTest
    {
        [Fact]
        public void PickingTheMissingPieceOfFivePathsWins()
        {
            GameSettings.Game = "cap1game13";
            Load("cap1game13");
            PipesVegetablesGame game = Get<PipesVegetablesGame>();

            for (int round = 1; round <= 5; round++)
            {
                // Checking both fields keeps the test from acting on the previous round's finished
                // state.
                RunUntil(() => Field<int>(game, "asked") == round && !Field<bool>(game, "_missingPipeFound"));
                Do("wait 1");
                int missing = Field<PipePath>(game, "_pipePath").MissingPipeIndex;
                List<ObjectSequence> pieces = Field<List<ObjectSequence>>(game, "_spawnedPipes");
                if (round == 1)
                {
                    // A wrong piece: the bad sound, the piece goes, the round stays open.
                    ObjectSequence wrong = pieces.First(p => p.CurrentChildIndex != missing);
                    Do("click " + PathOf(wrong.CurrentChild));
                    // Unity's equality operator makes a destroyed object compare equal to null.
                    Assert.True(wrong == null);
                    Assert.False(Field<bool>(game, "_missingPipeFound"));
                    Assert.True(SoundManager.getInstance().IsPlaying(Field<SoundClip>(game, "_badFXSoundClip")));
                }
                // p != null skips the destroyed wrong piece, which is still in the list.
                Do("click " + PathOf(pieces.First(p => p != null && p.CurrentChildIndex == missing).CurrentChild));
                Assert.True(Field<bool>(game, "_missingPipeFound"));
            }
            RunUntil(() => Scene == "Outro");
        }
    }
}

/*
 * Plays cap1game14. The left sliced fruit shows the asked fruit, and each half in
 * _rightSlicedFruits shows one fruit index. A second after loading, no half may be visible. Each
 * of the five rounds waits until the left fruit shows, clicks are allowed and _asked equals the
 * round. After 0.1 s it checks the left fruit is fully opaque. In round 0 a mismatched half is
 * clicked first, and then the matching half ends each round by locking input.
 */
using System.Linq;
using SelbeRio.Sound;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    public class SlicedFruitsPuzzleGameTests : SceneTest
    {
        [Fact]
        public void MatchingTheHalfOfEachShownFruitWins()
        {
            GameSettings.Game = "cap1game14";
            Load("cap1game14");
            SlicedFruitsPuzzleGame game = Get<SlicedFruitsPuzzleGame>();
            ObjectSequence left = Field<ObjectSequence>(game, "_leftSlicedFruit");
            Do("wait 1");
            Assert.DoesNotContain(Field<ObjectSequence[]>(game, "_rightSlicedFruits"), h => h.gameObject.activeSelf);

            // Five rounds of four fruits: the fifth shows a fruit again, faded out when it was last done.
            for (int round = 0; round < 5; round++)
            {
                // Requiring _asked to equal the round stops the loop from acting on the previous
                // round's state.
                RunUntil(() => left.gameObject.activeSelf && Field<bool>(game, "_canClick") && Field<int>(game, "_asked") == round);
                Do("wait 0.1");
                // A fruit shown a second time must be back at alpha 1.
                Assert.Equal(1f, left.CurrentChild.GetComponent<SpriteRenderer>().color.a);
                ObjectSequence[] halves = Field<ObjectSequence[]>(game, "_rightSlicedFruits");
                if (round == 0)
                {
                    // A half of another fruit: the bad sound, it hides, the round stays open.
                    ObjectSequence wrong = halves.First(h => h.CurrentChildIndex != left.CurrentChildIndex);
                    // A half is clicked by its own name and its shown child's name, joined by a
                    // slash.
                    Do("click " + wrong.name + "/" + wrong.CurrentChild.name);
                    Assert.False(wrong.gameObject.activeSelf);
                    Assert.True(Field<bool>(game, "_canClick"));
                    Assert.True(SoundManager.getInstance().IsPlaying(Field<SoundClip>(game, "_badFXSoundClip")));
                }
                ObjectSequence right = halves.First(h => h.CurrentChildIndex == left.CurrentChildIndex);
                Do("click " + right.name + "/" + right.CurrentChild.name);
                // The matching half closes the round, so input locks at once.
                Assert.False(Field<bool>(game, "_canClick"));
            }
            RunUntil(() => Scene == "Outro");
        }
    }
}

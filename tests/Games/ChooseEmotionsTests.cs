/*
 * Plays cap1game3 for toAsk rounds by clicking SmallHead n, where n is correctHeadIndex plus one.
 * In round one it rebuilds the prompt's name, checks that ReListen replays it, and clicks a wrong
 * head. That head must turn grey and play the bad sound while input stays open. The run ends at
 * the Outro with asked at 4.
 */
using SelbeRio.Sound;
using SelbeRio.Visual;
using Xunit;

namespace Tests.Games
{
    public class ChooseEmotionsTests : SceneTest
    {
        [Fact]
        public void PickingTheAskedEmotionFourTimesWins()
        {
            GameSettings.Game = "cap1game3";
            Load("cap1game3");
            ChooseEmotions game = Get<ChooseEmotions>();
            SoundManager sounds = SoundManager.getInstance();
            for (int round = 1; round <= game.toAsk; round++)
            {
                RunUntil(() => Field<bool>(game, "canClick"));
                if (round == 1)
                {
                    // The prefix is iris_ when bigHeadIndex is 0 and bubu_ otherwise, followed by
                    // goodChildHeadIndex plus one. For example, 0 and 2 give iris_3.
                    string asked = (Field<int>(game, "bigHeadIndex") == 0 ? "iris_" : "bubu_") + (Field<int>(game, "goodChildHeadIndex") + 1);
                    SoundClip prompt = sounds.getLayerByName("VOICE").getSoundByName(asked);
                    Assert.False(sounds.IsPlaying(prompt));
                    Do("click ReListen");
                    Assert.True(sounds.IsPlaying(prompt));

                    // Wraps around: with 3 small heads and the right one at 2, wrong is 0 and is
                    // clicked as SmallHead1.
                    int wrong = (Field<int>(game, "correctHeadIndex") + 1) % game.smallHeads.Length;
                    Do("click SmallHead" + (wrong + 1));
                    // The face is chosen by the wrong small head's shown child index. Its shown
                    // child must carry EDUGrayscale.
                    ObjectSequence face = game.smallChildrenHeads[wrong][game.smallHeads[wrong].CurrentChildIndex];
                    Assert.NotNull(face.CurrentChild.GetComponent<EDUGrayscale>());
                    Assert.True(sounds.IsPlaying(Field<SoundClip>(game, "_badFXSoundclip")));
                    Assert.True(Field<bool>(game, "canClick"));
                }
                Do("click SmallHead" + (Field<int>(game, "correctHeadIndex") + 1));
                Assert.False(Field<bool>(game, "canClick"));
            }
            RunUntil(() => Scene == "Outro");
            Assert.Equal(4, Field<int>(game, "asked"));
        }
    }
}

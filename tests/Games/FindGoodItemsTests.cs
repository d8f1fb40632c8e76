/*
 * Plays cap1game8, where each set holds good items showing the asked type goodItemTypeIndex and
 * bad items of other types. Clicking a bad item plays the bad sound and leaves goodItemsFound at
 * 0. A repeat click after a second plays nothing. For each of the goodItems.Length sets, the test
 * checks the shown types, clicks every good item and expects that set's shape to appear. The run
 * ends at the Outro.
 */
using System.Collections.Generic;
using SelbeRio.Sound;
using SelbeRio.Visual;
using Xunit;

namespace Tests.Games
{
    public class FindGoodItemsTests : SceneTest
    {
        [Fact]
        public void FindingEveryItemOfTheAskedTypeInEachSetWins()
        {
            GameSettings.Game = "cap1game8";
            Load("cap1game8");
            FindGoodItems game = Get<FindGoodItems>();
            SoundManager sounds = SoundManager.getInstance();
            RunUntil(() => Field<bool>(game, "canClick"));

            SoundClip bad = Field<SoundClip>(game, "_badFXSoundclip");
            // The first bad item of the current set serves as the wrong pick.
            string wrong = game.badItems[Field<int>(game, "setIndex")][0].name;
            Do("click " + wrong);
            Assert.True(sounds.IsPlaying(bad));
            Assert.Equal(0, Field<int>(game, "goodItemsFound"));
            Do("wait 1", "click " + wrong);
            Assert.False(sounds.IsPlaying(bad));

            SoundClip prompt = Field<List<SoundClip>>(game, "_soundClips")[Field<int>(game, "goodItemTypeIndex")];
            Assert.False(sounds.IsPlaying(prompt));
            Do("click ReListen");
            Assert.True(sounds.IsPlaying(prompt));

            for (int round = 0; round < game.goodItems.Length; round++)
            {
                RunUntil(() => Field<bool>(game, "canClick"));
                int set = Field<int>(game, "setIndex");
                // Cast to uint so it compares with CurrentChildIndex.
                uint type = (uint)Field<int>(game, "goodItemTypeIndex");
                Assert.All(game.goodItems[set].elements, i => Assert.True(i.CurrentChild.activeInHierarchy && i.CurrentChildIndex == type));
                // No bad item may show the asked type, or the set would have no single answer.
                Assert.All(game.badItems[set].elements, i => Assert.NotEqual(type, i.CurrentChildIndex));
                foreach (ObjectSequence item in game.goodItems[set].elements)
                    Do("click " + item.name);
                Assert.True(game.shapes[set].activeSelf);
            }
            RunUntil(() => Scene == "Outro");
        }
    }
}

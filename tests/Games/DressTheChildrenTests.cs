/*
 * Plays cap1game7, where the asked cloth is childCloths[setIndex][clothIndex] and its name is also
 * the prompt's name. A click on cloths[set][1] comes first and is wrong. It must play the bad
 * sound, leave that cloth in place, keep the child's matching cloth hidden and leave clothIndex at
 * 0. Then the asked cloth is clicked a second apart until the Outro.
 */
using SelbeRio.Sound;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    public class DressTheChildrenTests : SceneTest
    {
        [Fact]
        public void WrongClothStaysThenBothChildrenAreDressedToTheOutro()
        {
            GameSettings.Game = "cap1game7";
            Load("cap1game7");
            DressTheChildren game = Get<DressTheChildren>();
            SoundManager sounds = SoundManager.getInstance();
            Do("wait 1");

            int set = Field<int>(game, "setIndex");
            GameObject wrong = game.cloths[set][1];
            Do("click " + wrong.name);
            Assert.True(sounds.IsPlaying(Field<SoundClip>(game, "_badFXSoundclip")));
            Assert.True(wrong.activeSelf);
            Assert.False(game.childCloths[set][1].activeSelf);
            Assert.Equal(0, Field<int>(game, "clothIndex"));

            SoundClip prompt = sounds.getLayerByName("VOICE").getSoundByName(Asked(game));
            Assert.False(sounds.IsPlaying(prompt));
            Do("click ReListen");
            Assert.True(sounds.IsPlaying(prompt));

            // Twice the set's cloth count covers both children.
            for (int i = 0; i < 2 * game.childCloths[set].Length; i++)
            {
                // Both indices are read again before each click because they advance after every
                // right pick.
                GameObject worn = game.childCloths[Field<int>(game, "setIndex")][Field<int>(game, "clothIndex")];
                Do("click " + worn.name);
                Assert.True(worn.activeInHierarchy);
                Do("wait 1");
            }
            RunUntil(() => Scene == "Outro");
        }

        private static string Asked(DressTheChildren game)
        {
            return game.childCloths[Field<int>(game, "setIndex")][Field<int>(game, "clothIndex")].name;
        }
    }
}

/*
 * Plays cap1game2, where the asked block is setBlocks[setIndex][blockIndex], read through Asked. A
 * click on the other size must hide that block, leave blockIndex at 0 and play the bad sound. The
 * prompt is found by mapping _asked through _shapeSoundsMap, and ReListen replays it. Then each
 * block of the current set is matched by name and shown colour index and clicked by its #id, three
 * seconds apart, until the Outro loads.
 */
using System.Collections.Generic;
using System.Linq;
using SelbeRio.Sound;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    public class BuildATowerTests : SceneTest
    {
        [Fact]
        public void WrongSizeHidesTheBlockThenTheTowerIsBuiltToTheOutro()
        {
            GameSettings.Game = "cap1game2";
            Load("cap1game2");
            BuildATower game = Get<BuildATower>();
            SoundManager sounds = SoundManager.getInstance();
            Do("wait 1");

            // Size is the only thing that differs: an asked Big leads to clicking Blocks/Small,
            // and any other name leads to clicking Blocks/Big.
            string wrong = Asked(game).name == "Big" ? "Blocks/Small" : "Blocks/Big";
            GameObject block = Find(wrong);
            Do("click " + wrong);
            Assert.False(block.activeSelf);
            Assert.Equal(0, Field<int>(game, "blockIndex"));
            Assert.True(sounds.IsPlaying(Field<SoundClip>(game, "_badFXSoundclip")));

            string sound = Field<Dictionary<string, string>>(game, "_shapeSoundsMap")[Field<string>(game, "_asked")];
            SoundClip prompt = sounds.getLayerByName("VOICE").getSoundByName(sound);
            Assert.False(sounds.IsPlaying(prompt));
            Do("click ReListen");
            Assert.True(sounds.IsPlaying(prompt));

            // The count is read once, from the set current at this point.
            int blocks = game.setBlocks[Field<int>(game, "setIndex")].Length;
            for (int i = 0; i < blocks; i++)
            {
                // The first five blocks offer the asked colour in both sizes; from the sixth on all
                // four show, the two others in other colours.
                ObjectSequence asked = Asked(game);
                if (i >= 5)
                {
                    Assert.All(game.blocksToClick, b => Assert.True(b.gameObject.activeSelf));
                    // Exactly two of the four shown blocks carry the asked colour index.
                    Assert.Equal(2, game.blocksToClick.Count(b => b.CurrentChildIndex == asked.CurrentChildIndex));
                }
                // The clicked block must be active and match the asked block in both name (size)
                // and colour index.
                Do("click " + IdOf(game.blocksToClick.First(b => b.gameObject.activeSelf && b.name == asked.name
                    && b.CurrentChildIndex == asked.CurrentChildIndex).gameObject), "wait 3");
            }
            RunUntil(() => Scene == "Outro");
        }

        private static ObjectSequence Asked(BuildATower game)
        {
            return game.setBlocks[Field<int>(game, "setIndex")][Field<int>(game, "blockIndex")];
        }
    }
}

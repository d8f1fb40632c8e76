/*
 * Plays cap1game4, where the asked colour is the name of colorButtons[currentColorIndex]. Any
 * other button plays the bad sound, leaves the big balloon white and keeps input open. ReListen
 * replays the clip named after the colour. Then toAsk correct clicks, four seconds apart, must
 * reach the Outro.
 */
using System.Linq;
using SelbeRio.Sound;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    public class ColorizeBallonsTests : SceneTest
    {
        [Fact]
        public void WrongColourLeavesTheBalloonThenSixBalloonsGoToTheOutro()
        {
            GameSettings.Game = "cap1game4";
            Load("cap1game4");
            ColorizeBallons game = Get<ColorizeBallons>();
            SoundManager sounds = SoundManager.getInstance();
            Do("wait 1");

            string asked = Asked(game);
            // Takes the first button whose name differs from the asked colour.
            Do("click " + game.colorButtons.First(b => b.name != asked).name);
            Assert.True(sounds.IsPlaying(Field<SoundClip>(game, "_badFXSoundclip")));
            Assert.Equal(Color.white, game.bigBaloonRenderers[Field<int>(game, "baloonTypeIndex")].color);
            Assert.True(Field<bool>(game, "canClick"));

            SoundClip prompt = sounds.getLayerByName("VOICE").getSoundByName(asked);
            Assert.False(sounds.IsPlaying(prompt));
            Do("click ReListen");
            Assert.True(sounds.IsPlaying(prompt));

            for (int i = 0; i < game.toAsk; i++)
                Do("click " + Asked(game), "wait 4");
            RunUntil(() => Scene == "Outro");
        }

        private static string Asked(ColorizeBallons game)
        {
            return game.colorButtons[Field<int>(game, "currentColorIndex")].name;
        }
    }
}

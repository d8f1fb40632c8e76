/*
 * Plays cap1game1, where fullVehicle's current child is the asked vehicle. A win needs one left
 * half and one right half that both show it. The test first clicks a matching left half with a
 * non-matching right half. That must play the bad sound, leave the left half unmarked and keep the
 * full vehicle hidden. Then ReListen is checked, and toAsk correct pairs must reach the Outro with
 * asked at 5.
 */
using System;
using System.Linq;
using SelbeRio.Sound;
using SelbeRio.Visual;
using Xunit;

namespace Tests.Games
{
    public class AssambleVehiclesTests : SceneTest
    {
        [Fact]
        public void MatchingBothHalvesFiveTimesWins()
        {
            GameSettings.Game = "cap1game1";
            Load("cap1game1");
            AssambleVehicles game = Get<AssambleVehicles>();
            SoundManager sounds = SoundManager.getInstance();
            RunUntil(() => Field<bool>(game, "canClick"));

            ObjectSequence left = Half(game.leftVehicles, game.fullVehicle.CurrentChildIndex, true);
            Do("click " + left.name, "click " + Half(game.rightVehicles, game.fullVehicle.CurrentChildIndex, false).name);
            Assert.True(sounds.IsPlaying(Field<SoundClip>(game, "_badFXSoundclip")));
            // The first child of the clicked half's shown vehicle stays inactive after a wrong
            // pair.
            Assert.False(left.CurrentChild.transform.GetChild(0).gameObject.activeSelf);
            Assert.False(game.fullVehicle.gameObject.activeSelf);

            // The prompt clip is named after the full vehicle's shown child.
            SoundClip prompt = sounds.getLayerByName("VOICE").getSoundByName(game.fullVehicle.CurrentChild.name);
            Do("wait 1");
            Assert.False(sounds.IsPlaying(prompt));
            Do("click ReListen");
            Assert.True(sounds.IsPlaying(prompt));

            for (int round = 1; round <= game.toAsk; round++)
            {
                RunUntil(() => Field<bool>(game, "canClick"));
                foreach (ObjectSequence half in game.leftVehicles.Concat(game.rightVehicles))
                    Assert.All(half.children, v => Assert.False(v.transform.GetChild(0).gameObject.activeSelf));
                uint asked = game.fullVehicle.CurrentChildIndex;
                Do("click " + Half(game.leftVehicles, asked, true).name, "click " + Half(game.rightVehicles, asked, true).name);
                Assert.False(Field<bool>(game, "canClick"));
            }
            RunUntil(() => Scene == "Outro");
            Assert.Equal(5, Field<int>(game, "asked"));
        }

        /// <summary>
        /// Returns the first half whose shown index matches the vehicle when same is true, or
        /// differs from it when same is false. Array.Find gives null if none fits.
        /// </summary>
        private static ObjectSequence Half(ObjectSequence[] halves, uint vehicle, bool same)
        {
            return Array.Find(halves, h => (h.CurrentChildIndex == vehicle) == same);
        }
    }
}

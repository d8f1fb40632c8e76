/*
 * Plays the vegetable place selection game scene from start to finish, reading the game's private
 * state through Field to learn which place is asked each round. It checks that ReListen starts the
 * prompt again. It checks that clicking the asked vegetable's other copy plays the error sound and
 * removes that copy. It then clicks the right vegetable for every round of both levels until the
 * Outro scene loads.
 */
using SelbeRio.Sound;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    public class VegetablePlaceSelectGameTests : SceneTest
    {
        [Fact]
        public void PickingTheAskedPlaceThroughBothLevelsWins()
        {
            GameSettings.Game = "cap1game16";
            Load("cap1game16");
            VegetablePlaceSelectGame game = Get<VegetablePlaceSelectGame>();
            SoundManager sounds = SoundManager.getInstance();

            // The prompt is the first row of clips, indexed by the vegetable being asked; one
            // second in it is no longer playing, so the check after the click shows ReListen
            // started it again.
            SoundClip prompt = Field<SoundClip[][]>(game, "_soundClips")[0][Field<int>(game, "vegetableIndex")];
            Do("wait 1");
            Assert.False(sounds.IsPlaying(prompt));
            Do("click ReListen");
            Assert.True(sounds.IsPlaying(prompt));

            // the asked vegetable's second copy, on the other side of the basket's edge
            GameObject good = Vegetable(Field<GameObject>(game, "_selectedVegetablePlace").transform);
            GameObject copy = null;
            // Scans every place under the level for a vegetable with the asked one's name that is
            // a different object; if there are several, the last match is kept.
            foreach (Transform place in Field<VegetableLevel>(game, "_vegetableLevel").transform)
            {
                if (Vegetable(place).name == good.name && Vegetable(place) != good)
                    copy = Vegetable(place);
            }
            string copyPath = PathOf(copy);
            Do("click " + copyPath);
            Assert.True(sounds.IsPlaying(Field<SoundClip>(game, "_badFXSoundClip")));
            // The wrong click destroys the clicked copy, so its path no longer resolves, and the
            // found flag stays false.
            Assert.Null(Find(copyPath));
            Assert.False(Field<bool>(game, "_askedVegetableFound"));

            // Two levels of _maxAsks rounds each; with _maxAsks of 3, for example, this loop
            // clicks six times.
            for (int round = 1; round <= 2 * Field<int>(game, "_maxAsks"); round++)
            {
                // Each round waits for the game to clear the found flag, which marks a new asked
                // place, before clicking the vegetable now shown there.
                RunUntil(() => !Field<bool>(game, "_askedVegetableFound"));
                Do("click " + PathOf(Vegetable(Field<GameObject>(game, "_selectedVegetablePlace").transform)));
                Assert.True(Field<bool>(game, "_askedVegetableFound"));
            }
            RunUntil(() => Scene == "Outro");
        }

        /// <summary>
        /// The vegetable shown at a place: the current child of the sequence put there.
        /// </summary>
        private static GameObject Vegetable(Transform place)
        {
            return place.GetChild(0).GetComponent<ObjectSequence>().CurrentChild;
        }
    }
}

/*
 * Plays cap1game10, where the fruits are the children of the _fruitPrefab sequence. The right ones
 * are listed by index in _selectedGoodFruitIndexes. A fruit outside that list must vanish on
 * click, play the bad sound and leave the juice's y scale at 0. ReListen replays the prompt named
 * by _askedJuiceString1. Then a good fruit is clicked every 1.5 s while each new juice name is
 * recorded.
 */
using System.Collections.Generic;
using System.Linq;
using SelbeRio.Sound;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    public class FruitJuiceGameTests : SceneTest
    {
        [Fact]
        public void WrongFruitLeavesTheJuiceThenFourJuicesGoToTheOutro()
        {
            GameSettings.Game = "cap1game10";
            Load("cap1game10");
            FruitJuiceGame game = Get<FruitJuiceGame>();
            ObjectSequence fruits = Field<ObjectSequence>(game, "_fruitPrefab");
            SoundManager sounds = SoundManager.getInstance();
            Do("wait 1");

            List<int> good = Field<List<int>>(game, "_selectedGoodFruitIndexes");
            GameObject wrong = Enumerable.Range(0, fruits.children.Length).Where(i => !good.Contains(i))
                .Select(i => Find(fruits.children[i].name)).First(f => f != null);
            Do("click " + wrong.name);
            Assert.False(wrong.activeInHierarchy);
            Assert.True(sounds.IsPlaying(Field<SoundClip>(game, "_badFXSoundClip")));
            Assert.Equal(0, Field<Transform>(game, "_juice").localScale.y);

            SoundClip prompt = sounds.getLayerByName("VOICE").getSoundByName(Field<string>(game, "_askedJuiceString1"));
            Assert.False(sounds.IsPlaying(prompt));
            Do("click ReListen");
            Assert.True(sounds.IsPlaying(prompt));

            // Three single juices, then one mixed of two fruits.
            List<string> juices = new List<string>();
            // The 40-click cap ends the loop even if the Outro never comes. The RunUntil after it
            // still requires the Outro.
            for (int i = 0; i < 40 && Scene != "Outro"; i++)
            {
                string juice = Field<string>(game, "_askedJuiceString1");
                // A name is recorded only when it changes, so the several clicks for one juice
                // count once.
                if (juices.LastOrDefault() != juice)
                    juices.Add(juice);
                GameObject fruit = Field<List<int>>(game, "_selectedGoodFruitIndexes")
                    .Select(k => Find(fruits.children[k].name)).FirstOrDefault(f => f != null);
                Do("click " + fruit.name, "wait 1.5");
            }
            RunUntil(() => Scene == "Outro");
            // A juice whose name contains " and " counts as mixed.
            Assert.Equal(new[] { false, false, false, true }, juices.Select(j => j.Contains(" and ")));
        }
    }
}

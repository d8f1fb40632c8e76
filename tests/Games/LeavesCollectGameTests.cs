using System;
using System.Collections.Generic;
using System.Linq;
using SelbeRio.Sound;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    public class LeavesCollectGameTests : SceneTest
    {
        [Fact]
        public void CollectingFiveLeavesOfEachAskedColourWins()
        {
            GameSettings.Game = "cap1game12";
            Load("cap1game12");
            LeavesCollectGame game = Get<LeavesCollectGame>();
            SoundManager sounds = SoundManager.getInstance();

            // Once the prompt has played out, the re-listen button plays it again.
            SoundClip prompt = Field<List<SoundClip>>(game, "_soundClips")[Field<int>(game, "leavesType")];
            Do("wait 1");
            Assert.False(sounds.IsPlaying(prompt));
            Do("click Relisten");
            Assert.True(sounds.IsPlaying(prompt));

            // A leaf of the other colour: the bad sound, the leaf goes, the count stays.
            Leaves wrong = null;
            RunUntil(() => (wrong = Flying(game, false)) != null);
            Do("click " + Id(wrong));
            Assert.True(wrong == null);
            Assert.Equal(0, Field<int>(game, "_leavesCount"));
            Assert.True(sounds.IsPlaying(Field<SoundClip>(game, "_badFXSoundClip")));

            // Five leaves of the asked colour, then five of the other one once the task has changed.
            int first = Field<int>(game, "leavesType");
            for (int i = 0; i < 10; i++)
            {
                Leaves leaf = null;
                RunUntil(() => !Field<bool>(game, "_taskChanged") && (leaf = Flying(game, true)) != null);
                if (i == 5)
                {
                    // The second task asks for the other colour: its background and box show.
                    int second = Field<int>(game, "leavesType");
                    Assert.NotEqual(first, second);
                    Assert.Equal((uint)second, Field<ObjectSequence>(game, "_background").CurrentChildIndex);
                    Assert.True(Find(second == 0 ? "YellowBox" : "RedBox") != null);
                    Assert.Null(Find(second == 0 ? "RedBox" : "YellowBox"));
                }
                Do("click " + Id(leaf));
            }
            RunUntil(() => Scene == "Outro", 1);
        }

        // A clickable leaf on screen of the asked colour, or of the other one.
        private static Leaves Flying(LeavesCollectGame game, bool asked)
        {
            int type = Field<int>(game, "leavesType");
            return EngineHost.SceneObjects.Select(o => o.GetComponent<Leaves>())
                .FirstOrDefault(l => l != null && l.gameObject.activeInHierarchy && l.IsClickable
                    && (l.CurrentChildIndex == type) == asked && Math.Abs(l.transform.position.x) < 7);
        }

        // The leaf's shown picture, by its #id as the `show` command lists it.
        private static string Id(Leaves leaf)
        {
            return IdOf(leaf.CurrentChild.GetComponent<ObjectSequence>().CurrentChild);
        }
    }
}

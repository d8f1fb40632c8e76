/*
 * Tests the intro and outro screens. The intro shows the chosen game's image and opens the game
 * when its narration ends, and its Back button opens the chapter screen. The outro plays its
 * narration and reloads the game on Replay. When two buttons are clicked in the same frame, only
 * the first click's scene change takes effect.
 */
using System;
using SelbeRio.Events;
using SelbeRio.Sound;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

namespace Tests.Screens
{
    public class IntroOutroTests : SceneTest
    {
        /// <summary>
        /// Both buttons' clicks in the same frame, before the scene change the first one asks for.
        /// </summary>
        private static void ClickBoth(string first, string second)
        {
            foreach (string name in new[] { first, second })
            {
                MouseEventSystem button = Find(name).GetComponent<MouseEventSystem>();
                // Calls the button's private MouseEvent delegate directly, so that both clicks
                // land before any frame runs.
                Field<Action<GameObject, MouseEventType>>(button, "MouseEvent")(button.gameObject, MouseEventType.CLICK);
            }
            EngineHost.Frame();
        }

        [Fact]
        public void TheIntroShowsTheGameImageAndItsNarrationEndOpensTheGame()
        {
            GameSettings.Intro = "c1i12";
            GameSettings.Game = "cap1game12";
            Load("Intro");
            GameObject chapter = Find("IntroImages").GetComponent<ObjectSequence>().CurrentChild;
            Assert.Equal("Chapter1", chapter.name);
            Assert.Equal("Image12", chapter.GetComponent<ObjectSequence>().CurrentChild.name);

            float length = Field<AudioClip>(Get<Intro>(), "_introAudioClip").length;
            // Running to 0.1 s before the narration ends keeps the intro open; the game must then
            // load within the next 0.2 s of game time.
            EngineHost.Run(length - 0.1f);
            Assert.Equal("Intro", Scene);
            RunUntil(() => Scene == "cap1game12", 0.2f);
        }

        [Fact]
        public void IntroBackOpensTheChapterScreenAndOnlyTheFirstOfSkipAndBackCounts()
        {
            GameSettings.Intro = "c1i5";
            GameSettings.Game = "cap1game5";
            Load("Intro");
            Do("click Back");
            Assert.Equal("Interface", Scene);

            Load("Intro");
            ClickBoth("Skip", "Back");
            // Skip was clicked first, so the game scene loads rather than the chapter screen.
            Assert.Equal("cap1game5", Scene);
        }

        [Fact]
        public void TheOutroPlaysItsNarrationReplayReloadsTheGameAndOnlyTheFirstClickCounts()
        {
            GameSettings.Game = "cap1game4";
            Load("Outro");
            Outro outro = Get<Outro>();
            Assert.Equal("c1o4", Field<AudioClip>(outro, "_outroAudioClip").name);
            Assert.True(SoundManager.getInstance().IsPlaying(Field<SoundClip>(outro, "_soundClip")));
            Do("click Replay");
            Assert.Equal("cap1game4", Scene);

            Load("Outro");
            ClickBoth("Continue", "Replay");
            // Continue was clicked first, so the chapter screen opens rather than the game.
            Assert.Equal("Interface", Scene);
        }
    }
}

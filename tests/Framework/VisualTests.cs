/*
 * Covers three visual helpers. ObjectSequence must keep exactly one child active. FadeScreen must
 * raise OPAQUE and then INVISIBLE at timed points. ParticleSystemCleaner must raise its done event
 * once and destroy its object. Sequence builds a parent with children named C0, C1 and so on
 * before adding the component.
 */
using System.Collections.Generic;
using System.Linq;
using SelbeRio.Visual;
using SelbeRio.Visual.FadeScreen;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    public class VisualTests : SceneTest
    {
        private static ObjectSequence Sequence(GameObject go, int children)
        {
            for (int i = 0; i < children; i++)
                new GameObject("C" + i).transform.SetParent(go.transform);
            return go.AddComponent<ObjectSequence>();
        }

        /// <summary>
        /// Passes only if the index, the child object and the set of active children all agree on a
        /// single shown child.
        /// </summary>
        private static void AssertShows(ObjectSequence sequence, uint index)
        {
            Assert.Equal(index, sequence.CurrentChildIndex);
            Assert.Same(sequence.children[index], sequence.CurrentChild);
            Assert.Equal(new[] { sequence.CurrentChild }, sequence.children.Where(c => c.activeSelf));
        }

        [Fact]
        public void ObjectSequenceShowsExactlyTheCurrentChild()
        {
            ObjectSequence sequence = Sequence(new GameObject("Seq"), 3);
            AssertShows(sequence, 0);
            sequence.setCurrentChildIndex(2);
            AssertShows(sequence, 2);
        }

        [Fact]
        public void FadeInOutRaisesVisibleAfterTheFadeThenInvisibleAfterHoldAndFade()
        {
            // The scene gets a camera tagged MainCamera before the fade screen is created.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            FadeScreen fade = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Fade");
            List<(FadeState, float)> events = new List<(FadeState, float)>();
            fade.FadeEvent += (screen, state) => events.Add((state, Time.time));

            float start = Time.time;
            fade.FadeInOut(1, 2);
            // With a 1 s fade and a 2 s hold, OPAQUE is expected 1 to 1.1 s after the start.
            // INVISIBLE is expected after fade, hold and fade out, 1 + 2 + 1 = 4 s, with up to 4.2
            // s allowed. Waiting stops after 6 s.
            RunUntil(() => events.Count == 2, 6);
            Assert.Equal(FadeState.OPAQUE, events[0].Item1);
            Assert.InRange(events[0].Item2 - start, 1f, 1.1f);
            Assert.Equal(FadeState.INVISIBLE, events[1].Item1);
            Assert.InRange(events[1].Item2 - start, 4f, 4.2f);
        }

        [Fact]
        public void ParticleSystemCleanerRaisesDoneOnceWhenTheEffectEndsAndDestroysItsObject()
        {
            GameObject go = new GameObject("Effect");
            ParticleSystem.MainModule main = go.AddComponent<ParticleSystem>().main;
            main.duration = 2;
            ParticleSystemCleaner cleaner = go.AddComponent<ParticleSystemCleaner>();
            int done = 0;
            cleaner.ParticleSystemDone += effect => done++;

            // Duration is 2 s: at 1.9 s nothing has fired, and by 2.1 s the event has fired once.
            EngineHost.Run(1.9f);
            Assert.Equal(0, done);
            Assert.True(go);
            EngineHost.Run(0.2f);
            Assert.Equal(1, done);
            // Unity's bool conversion of a GameObject is false once it has been destroyed.
            Assert.False(go);
            // One more second must not raise the event again.
            EngineHost.Run(1);
            Assert.Equal(1, done);
        }
    }
}

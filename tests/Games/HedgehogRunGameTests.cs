using System;
using System.Linq;
using SelbeRio.Sound;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    public class HedgehogRunGameTests : SceneTest
    {
        [Fact]
        public void AHitReloadsTheRoadAndSteeringPastTheObstaclesReachesTheApple()
        {
            GameSettings.Game = "cap1game11";
            Load("cap1game11");
            HedgehogRunGame game = Get<HedgehogRunGame>();

            // Left in its lane, the hedgehog runs into an obstacle: the bad sound, then the scene reloads.
            RunUntil(() => Field<bool>(Get<Hedgehog>(), "_hedgehogHit"));
            Assert.True(SoundManager.getInstance().IsPlaying(Field<SoundClip>(game, "_badFXSoundClip")));
            RunUntil(() => Get<HedgehogRunGame>() != game, 3);
            Assert.Equal("cap1game11", Scene);

            Hedgehog hedgehog = Get<Hedgehog>();
            RunUntil(() => Scene == "Outro" || Dodge(hedgehog), 60);
        }

        // Moves one lane up or down when the next obstacle ahead is close and in the hedgehog's lane.
        private static bool Dodge(Hedgehog hedgehog)
        {
            Vector3 me = hedgehog.transform.position;
            int lane = Field<int>(hedgehog, "_sideIndex");
            GameObject next = EngineHost.SceneObjects
                .Where(o => o.activeInHierarchy && o.CompareTag("Obstacle") && o.transform.position.x > me.x - 1)
                .OrderBy(o => o.transform.position.x).FirstOrDefault();
            if (next != null && next.transform.position.x - me.x < 5 && Math.Abs(next.transform.position.y - 3.5f * lane) < 1)
                Do(lane == 1 ? "key down" : "key up");
            return false;
        }
    }
}

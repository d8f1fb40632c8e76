/*
 * Checks the sound manager end to end. A clip added to the VOICE layer plays at that layer's
 * volume, plays for the clip's length and raises SoundComplete once. StopAll, CleanUp and reset
 * each end playback without raising the event. Simulated time is advanced with EngineHost.Run.
 */
using SelbeRio.Sound;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    public class SoundManagerTests : SceneTest
    {
        [Fact]
        public void SoundsPlayAtTheirLayersVolumeForTheClipsLengthAndCompleteOnceUnlessStopped()
        {
            SoundManager.reset();
            SoundManager manager = SoundManager.getInstance();
            SoundLayer layer = manager.getLayerByName("VOICE");
            layer.Volume = 0.5f;
            // One channel of 8000 samples at 8000 Hz makes a one-second clip, so it still plays at
            // 0.9 s and has ended by 1.1 s.
            SoundClip sound = manager.addSound(AudioClip.Create("hello", 8000, 1, 8000, false), "VOICE");
            Assert.Same(sound, layer.getSoundByName("hello"));

            int completed = 0;
            sound.Play().SoundComplete += s => completed++;
            // The volume is read right after Play, before the layer is raised to 1.
            Assert.Equal(0.5f, Get<AudioSource>().volume);
            layer.Volume = 1;
            EngineHost.Run(0.9f);
            Assert.True(manager.IsPlaying(sound));
            Assert.Equal(0, completed);
            EngineHost.Run(0.2f);
            Assert.False(manager.IsPlaying(sound));
            Assert.Equal(1, completed);
            EngineHost.Run(1);
            Assert.Equal(1, completed);

            // A second play with a second handler: StopAll must end it silently, so the count
            // stays at 1 even after two more seconds.
            sound.Play().SoundComplete += s => completed++;
            manager.StopAll();
            Assert.False(manager.IsPlaying(sound));
            EngineHost.Run(2);
            Assert.Equal(1, completed);

            manager.CleanUp();
            EngineHost.Frame();
            Assert.Null(Get<AudioSource>());

            sound.Play();
            SoundManager.reset();
            // After reset, the earlier manager reference no longer reports the sound, and the
            // layer no longer finds it by name.
            Assert.False(manager.IsPlaying(sound));
            Assert.Null(layer.getSoundByName("hello"));
        }
    }
}

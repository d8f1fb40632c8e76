using System;
using UnityEngine;

namespace SelbeRio.Sound
{
    /// <summary>
    /// One playing of a SoundClip on its own AudioSource.
    /// </summary>
    public class AudibleSound
    {
        /// <summary>
        /// Raised once, when the sound has played out (not when it is stopped).
        /// </summary>
        public event Action<AudibleSound> SoundComplete;

        internal AudibleSound(SoundClip sound, AudioSource source)
        {
            Sound = sound;
            Source = source;
        }

        internal SoundClip Sound { get; }

        internal AudioSource Source { get; }

        /// <summary>
        /// Played out or stopped.
        /// </summary>
        internal bool Finished { get; private set; }

        internal bool IsPlaying => !Finished && Source != null && Source.isPlaying;

        internal void Stop()
        {
            if (!Finished && Source != null)
            {
                Source.Stop();
            }
            Finished = true;
        }

        /// <summary>
        /// Marks the sound finished and raises SoundComplete once its source has stopped playing.
        /// </summary>
        internal void Check()
        {
            if (Finished || Source != null && Source.isPlaying)
            {
                return;
            }
            Finished = true;
            if (Source != null)
            {
                SoundComplete?.Invoke(this);
            }
        }
    }
}

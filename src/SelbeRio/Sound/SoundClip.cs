using UnityEngine;

namespace SelbeRio.Sound
{
    /// <summary>
    /// A clip registered in a layer of the SoundManager, ready to be played.
    /// </summary>
    public class SoundClip
    {
        internal SoundClip(AudioClip clip, SoundLayer layer)
        {
            Clip = clip;
            Layer = layer;
        }

        internal AudioClip Clip { get; }

        internal SoundLayer Layer { get; }

        /// <summary>
        /// The clip's name.
        /// </summary>
        public string Name => Clip.name;

        /// <summary>
        /// Starts the clip and returns the playing sound.
        /// </summary>
        public AudibleSound Play()
        {
            return SoundManager.getInstance().Play(this);
        }
    }
}

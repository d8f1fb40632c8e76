using System.Collections.Generic;

namespace SelbeRio.Sound
{
    /// <summary>
    /// A named group of sounds (BACKGROUND, SFX, VOICE) sharing a volume.
    /// </summary>
    public class SoundLayer
    {
        internal readonly List<SoundClip> sounds = new List<SoundClip>();

        public SoundLayer(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// 0..1, given to each sound of the layer when it starts.
        /// </summary>
        public float Volume { get; set; } = 1f;

        /// <summary>
        /// The layer's sound whose clip has that name, or null.
        /// </summary>
        public SoundClip getSoundByName(string name)
        {
            return sounds.Find(s => s.Name == name);
        }
    }
}

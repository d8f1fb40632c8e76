using System.Collections.Generic;
using SelbeRio.Interface.Data;
using UnityEngine;

namespace SelbeRio.Sound
{
    /// <summary>
    /// Holds the sound layers (BACKGROUND, SFX, VOICE) and plays their sounds on a hidden object
    /// kept across scenes. The layers and their volumes last for the whole run; each scene's
    /// sounds are dropped by reset().
    /// </summary>
    public class SoundManager
    {
        private static SoundManager instance;

        private readonly List<SoundLayer> _layers = new List<SoundLayer>
        {
            new SoundLayer("BACKGROUND"),
            new SoundLayer("SFX"),
            new SoundLayer("VOICE")
        };

        private readonly List<AudibleSound> _playing = new List<AudibleSound>();

        private GameObject _host;

        /// <summary>
        /// The layers start at the volumes the settings store holds.
        /// </summary>
        private SoundManager()
        {
            SaveDataManager settings = SaveDataManager.getInstance();
            getLayerByName("BACKGROUND").Volume = settings.backgroundVolume;
            getLayerByName("SFX").Volume = settings.sfxVolume;
            getLayerByName("VOICE").Volume = settings.voiceVolume;
        }

        public static SoundManager getInstance()
        {
            if (instance == null)
            {
                instance = new SoundManager();
            }
            return instance;
        }

        /// <summary>
        /// Stops and drops the sounds of the previous scene; the layers and their volumes stay.
        /// </summary>
        public static void reset()
        {
            SoundManager manager = getInstance();
            manager.StopAll();
            manager.CleanUp();
            foreach (SoundLayer layer in manager._layers)
            {
                layer.sounds.Clear();
            }
        }

        public SoundLayer getLayerByName(string name)
        {
            return _layers.Find(l => l.Name == name);
        }

        public SoundClip addSound(AudioClip clip, string layer = "SFX")
        {
            SoundClip sound = new SoundClip(clip, getLayerByName(layer));
            sound.Layer.sounds.Add(sound);
            return sound;
        }

        public List<SoundClip> addSounds(AudioClip[] clips, string layer)
        {
            return addSounds(clips, getLayerByName(layer));
        }

        public List<SoundClip> addSounds(AudioClip[] clips, SoundLayer layer)
        {
            List<SoundClip> sounds = new List<SoundClip>();
            foreach (AudioClip clip in clips)
            {
                SoundClip sound = new SoundClip(clip, layer);
                layer.sounds.Add(sound);
                sounds.Add(sound);
            }
            return sounds;
        }

        /// <summary>
        /// Starts the sound at its layer's volume and returns the playing sound.
        /// </summary>
        public AudibleSound Play(SoundClip sound)
        {
            if (sound == null)
            {
                Debug.LogWarning("SoundManager: no sound to play.");
                return null;
            }
            AudioSource source = Host().AddComponent<AudioSource>();
            source.clip = sound.Clip;
            source.volume = sound.Layer.Volume;
            source.Play();
            AudibleSound playing = new AudibleSound(sound, source);
            _playing.Add(playing);
            return playing;
        }

        public bool IsPlaying(SoundClip sound)
        {
            return _playing.Exists(p => p.Sound == sound && p.IsPlaying);
        }

        /// <summary>
        /// Stops every sound; stopped sounds raise no SoundComplete.
        /// </summary>
        public void StopAll()
        {
            foreach (AudibleSound playing in _playing)
            {
                playing.Stop();
            }
        }

        /// <summary>
        /// Drops the sounds that have played out or were stopped.
        /// </summary>
        public void CleanUp()
        {
            foreach (AudibleSound playing in _playing.FindAll(p => p.Finished))
            {
                if (playing.Source != null)
                {
                    Object.Destroy(playing.Source);
                }
                _playing.Remove(playing);
            }
        }

        private GameObject Host()
        {
            if (_host == null)
            {
                _host = new GameObject("SoundManager");
                Object.DontDestroyOnLoad(_host);
                _host.AddComponent<SoundChecker>();
            }
            return _host;
        }

        /// <summary>
        /// Finds, each frame, the sounds that have played out.
        /// </summary>
        private class SoundChecker : MonoBehaviour
        {
            private void Update()
            {
                foreach (AudibleSound playing in instance._playing.ToArray())
                {
                    playing.Check();
                }
            }
        }
    }
}

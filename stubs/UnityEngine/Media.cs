// Stand-in for the Unity engine: audio, rendering, animation, particles and camera - state only, no output.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here; Unity's CreateInstance also calls the new object's Awake
        /// and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class AudioClip : Object
    {
        // Seconds.
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    // Plays nothing; isPlaying holds for the clip's length of game time.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        private bool _playing;
        private double _startedAt;

        public bool isPlaying => _playing && clip != null && Engine.Now - _startedAt < clip.length - Engine.Epsilon;

        public void Play()
        {
            _playing = true;
            _startedAt = Engine.Now;
        }

        public void Stop()
        {
            _playing = false;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A plain field, so every renderer that holds the same material changes it; Unity's
        /// renderer.material getter hands out a copy of the shared material for that renderer.
        /// </summary>
        public Material material;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Empty here; Unity switches the animator to the named state.
        /// </summary>
        public void Play(string stateName)
        {
        }
    }

    // Plays from Awake for main.duration of game time, then stops.
    public class ParticleSystem : Component
    {
        [SerializeField]
        internal float duration = 1f;

        [SerializeField]
        internal Color startColor = Color.white;

        private bool _playing;
        private double _startedAt;

        public MainModule main => new MainModule(this);

        public bool isPlaying => _playing && Engine.Now - _startedAt < duration - Engine.Epsilon;

        public bool IsAlive() => isPlaying;

        public void Play()
        {
            _playing = true;
            _startedAt = Engine.Now;
        }

        internal override bool WantsAwake => true;

        /// <summary>
        /// Always plays on Awake and never loops, while Unity plays on Awake only when playOnAwake
        /// is set, and a default system loops.
        /// </summary>
        internal override void EngineAwake()
        {
            Play();
        }

        // Writes through to its particle system, as in Unity.
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float duration
            {
                get => _system.duration;
                set => _system.duration = value;
            }

            public MinMaxGradient startColor
            {
                get => _system.startColor;
                set => _system.startColor = value.color;
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    // Orthographic: Screen.width x Screen.height pixels map to the view centred on the camera's position.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first active camera whose object is tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    if (go.InScene && go.activeInHierarchy && go.CompareTag("MainCamera"))
                    {
                        Camera camera = go.GetComponent<Camera>();
                        if (camera != null && camera.enabled)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        private float HalfWidth => orthographicSize * Screen.width / Screen.height;

        /// <summary>
        /// The camera's rotation is ignored in both conversions; Unity takes it into account.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(
                centre.x + (position.x / Screen.width - 0.5f) * 2f * HalfWidth,
                centre.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize,
                centre.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(
                ((position.x - centre.x) / (2f * HalfWidth) + 0.5f) * Screen.width,
                ((position.y - centre.y) / (2f * orthographicSize) + 0.5f) * Screen.height,
                position.z - centre.z);
        }
    }
}

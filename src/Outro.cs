/*
 * Plays the outro voice clip for the level just played and waits for the player to choose replay
 * or continue. The clip name is built from the two numbers parsed from the game setting. Unlike
 * the intro, finishing the clip changes nothing, so only a click changes the level. Replay reloads
 * the same game level, and Continue loads "Interface". The _canClick flag allows only one of them
 * to act.
 */
using SelbeRio.Events;
using SelbeRio.Interface.Navigation;
using SelbeRio.Sound;
using UnityEngine;

public class Outro : MonoBehaviour
{
    [SerializeField]
    private GameObject _continuaButton;

    [SerializeField]
    private GameObject _replayButton;

    [SerializeField]
    [ReadOnly]
    private AudioClip _outroAudioClip;

    private SoundManager _soundManager;

    private SoundClip _soundClip;

    private bool _canClick = true;

    private void Start()
    {
        _continuaButton.AddComponent<MouseEventSystem>().MouseEvent += Continue;
        _replayButton.AddComponent<MouseEventSystem>().MouseEvent += Replay;

        MouseEventProccessor.Instance.captureEvents = true;

        SoundManager.reset();
        _soundManager = SoundManager.getInstance();

        int[] indexes = GameSettings.GetIntsFromString(GameSettings.Game);

        if (indexes.Length >= 2)
        {
            int chapter = indexes[0];
            int level = indexes[1];

            // The numbers are used as parsed, without shifting: values 2 and 3 give "c2o3".
            string formattedString = $"c{chapter}o{level}";

            string path = "Sounds/Outros/" + formattedString;

            _outroAudioClip = Resources.Load<AudioClip>(path);

            if (_outroAudioClip != null)
            {
                _soundClip = _soundManager.addSound(_outroAudioClip, "VOICE");
                _soundClip.Play();
            }
            else
            {
                Debug.LogError("Failed to load audio clip from Resources.");
            }
        }
        else
        {
            Debug.LogError($"Invalid 'outro' string format. Expected 'cXoY' where X and Y are integers.");
        }
    }

    private void Replay(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && _canClick)
        {
            // Cleared before loading so repeated clicks during the load are ignored.
            _canClick = false;
            Navigator.getInstance().LoadLevel(GameSettings.Game);
        }
    }

    private void Continue(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && _canClick)
        {
            _canClick = false;
            Navigator.getInstance().LoadLevel("Interface");
        }
    }
}

/*
 * Plays the intro for the current game setting and then hands off to the next level. Start resets
 * the sound manager and parses the intro setting into two 1-based numbers. It uses them to pick an
 * image inside a nested object sequence, then loads a voice clip named after the setting and plays
 * it. When the clip finishes, Skip runs just as a skip click would. Skip and back both stop and
 * clean up sounds before loading a level, and the shared _canClick flag lets only the first of
 * them act.
 */
using SelbeRio.Events;
using SelbeRio.Interface.Navigation;
using SelbeRio.Visual;
using SelbeRio.Sound;
using UnityEngine;

public class Intro : MonoBehaviour
{
    [SerializeField]
    private ObjectSequence _introImageSequence;

    [SerializeField]
    [ReadOnly]
    private AudioClip _introAudioClip;

    [SerializeField]
    private GameObject _skipButton;

    [SerializeField]
    private GameObject _backButton;

    private SoundManager _soundManager;

    private SoundClip _soundClip;

    /// <summary>
    /// Cleared by the first accepted click or by clip completion, so a later event cannot start a
    /// second level load.
    /// </summary>
    private bool _canClick = true;

    private void Start()
    {
        SoundManager.reset();
        _soundManager = SoundManager.getInstance();

        int[] indexes = GameSettings.GetIntsFromString(GameSettings.Intro);

        if (indexes.Length >= 2)
        {
            // The setting counts from 1 and the sequences count from 0: values 2 and 3 select
            // child 1 and nested image 2.
            int imageSequenceIndex = indexes[0] - 1;
            int imageIndex = indexes[1] - 1;

            if (_introImageSequence != null)
            {
                _introImageSequence.setCurrentChildIndex(imageSequenceIndex);
                // The selected child must carry its own ObjectSequence, or only the outer index is
                // applied.
                if (_introImageSequence.CurrentChild.TryGetComponent(out ObjectSequence childSequence))
                {
                    childSequence.setCurrentChildIndex(imageIndex);
                }
                else
                {
                    Debug.LogError($"ObjectSequence component not found on _introImageSequence.CurrentChild.");
                }
            }

            // The whole setting string is used as the clip's file name.
            string path = "Sounds/Intros/" + GameSettings.Intro;

            _introAudioClip = Resources.Load<AudioClip>(path);

            if (_introAudioClip != null)
            {
                _soundClip = _soundManager.addSound(_introAudioClip, "VOICE");
                // Subscribing to the event returned by Play makes the end of the narration move on
                // to the game.
                _soundClip.Play().SoundComplete += OnIntroSoundComplete;
            }
            else
            {
                Debug.LogError("Failed to load audio clip from Resources.");
            }
        }
        else
        {
            Debug.LogError($"Invalid 'intro' string format. Expected 'cXiY' where X and Y are integers.");
        }

        // The buttons are wired even when parsing or loading failed, so the player can still
        // leave.
        _skipButton.AddComponent<MouseEventSystem>().MouseEvent += Skip;
        _backButton.AddComponent<MouseEventSystem>().MouseEvent += DoBack;
    }

    private void OnIntroSoundComplete(AudibleSound sound)
    {
        // Passing CLICK lets the call through Skip's type check, while _canClick still blocks it
        // after a manual click.
        Skip(null, MouseEventType.CLICK);
    }

    private void DoBack(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && _canClick)
        {
            DisableClick();
            StopAndCleanUpSounds();
            LoadInterfaceLevel();
        }
    }

    private void Skip(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && _canClick)
        {
            DisableClick();
            StopAndCleanUpSounds();
            LoadGameLevel();
        }
    }

    private void DisableClick()
    {
        _canClick = false;
    }

    private void StopAndCleanUpSounds()
    {
        _soundManager.StopAll();
        _soundManager.CleanUp();
    }

    private void LoadInterfaceLevel()
    {
        Navigator.getInstance().LoadLevel("Interface");
    }

    private void LoadGameLevel()
    {
        Navigator.getInstance().LoadLevel(GameSettings.Game);
    }
}
